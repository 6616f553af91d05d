/*
 * Opens the level exit once all objectives are taken, then has the server move everyone to the
 * next scene. nbObjectives starts as the Objectives child count. ObjectiveControllerMulti lowers
 * it and calls ChangeColor, which shows the particles and swaps the material. When the DetectorYN
 * collider enters with no objectives left, ChangeLevel starts a delayed ServerChangeScene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;

public class ExitControllerMulti : NetworkBehaviour {
	
    private GameObject particles, objectives;
	public int nbObjectives;

    private GameObject nwManagerObj;
    private NetworkManager nwManager;

	public Material mat;
	private GravityController gravityController;
    private LevelRulesController levelRulesController;
    public ParticleSystem system;

    public string nextLevel = "None";

    private bool loading;

	// Use this for initialization
	void Start () {
		particles = GameObject.Find("ExitParticles");
		particles.SetActive(false);
	    objectives = GameObject.Find("Objectives");
		nbObjectives = objectives.transform.childCount;

		gravityController = GameObject.FindGameObjectWithTag("LevelRules").GetComponent<GravityController>();
        levelRulesController = GameObject.FindGameObjectWithTag("LevelRules").GetComponent<LevelRulesController>();

        nwManagerObj = GameObject.Find("NetworkManager");
        nwManager = nwManagerObj.GetComponent<NetworkManager>();
    }

	// Update is called once per frame
	void Update () {
		if(particles.activeSelf){
			// Particle gravity follows the level's gravity at -0.1 times its integer value; for
			// example, 2 gives -0.2.
			system.gravityModifier = -0.1f * ((int)gravityController.gravityType);
		}
	}

	void OnTriggerEnter(Collider other) {
	 
		if(other.name == "DetectorYN"){
			if(nbObjectives <= 0){
				// Move to next level 
				this.ChangeLevel();
			}
		}
	}

	void ChangeLevel(){
        // The value "None" makes the exit load nothing. Only the server changes the scene, and only
        // for the first player in.
        if(isServer && !loading && nextLevel != "None"){
            loading = true;
            StartCoroutine(LoadNextLevel());
        }
	}

	public void ChangeColor(){
		particles.SetActive(true);

		MeshRenderer rend = this.gameObject.GetComponent<MeshRenderer>();
		rend.material = mat;
	}

    IEnumerator LoadNextLevel(){
        // A 0.15 s pause comes before the scene switch.
        yield return new WaitForSeconds(0.15f);
        nwManager.ServerChangeScene(nextLevel);
    }
}
