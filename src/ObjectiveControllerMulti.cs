using UnityEngine;

/// <summary>
/// Collectible. On contact with a player it updates the exit's count, opens the exit if it was the
/// last one, and then destroys itself.
/// </summary>
public class ObjectiveControllerMulti : MonoBehaviour {

	private ExitControllerMulti exitScript;
	private GameObject exit, objectives, particles, player;
    
	// Use this for initialization
	void Start () {
        player = GameObject.Find("Player");
		exit = GameObject.Find("Exit");
		objectives = GameObject.Find("Objectives");
		particles = GameObject.Find("ExitParticles");
		exitScript = exit.GetComponent<ExitControllerMulti>();
	}

	// Update is called once per frame
	void Update () {
	}

	void OnTriggerEnter(Collider other) {
	    if(other.CompareTag("Player")){
            // Destroy takes effect only at the end of the frame, so this objective is still
            // counted as a child. With 3 children, 2 remain.
            exitScript.nbObjectives = objectives.transform.childCount - 1;   // Change color only for the last objective
            // Only the last objective changes the exit's colour and plays the extra sound.
            if(exitScript.nbObjectives == 0){
                exitScript.ChangeColor();
                GameObject.Find("AudioController").GetComponent<AudioController>().PlayJC();
            }
            GameObject.Find("AudioController").GetComponent<AudioController>().PlayObjectivesSound();
            Destroy(this.gameObject);   // destroy the objective
        }        
    }
}
