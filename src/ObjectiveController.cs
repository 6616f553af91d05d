/*
 * When the player touches an objective, records on the exit how many remain, plays the objective
 * sound and destroys the objective; the last one also recolours the exit and plays an extra sound.
 */
using UnityEngine;

public class ObjectiveController : MonoBehaviour {
    ExitController exitScript;
    GameObject exit;
    GameObject objectives;
    GameObject particles;
    // Use this for initialization
    void Start () {
        exit = GameObject.Find("Exit");
        objectives = GameObject.Find("Objectives");
        particles = GameObject.Find("ExitParticles");
        exitScript = exit.GetComponent<ExitController>();
    }

    void OnTriggerEnter(Collider other) {
        if (other.CompareTag("Player")) {
            // Destroy takes effect at frame end, so childCount still counts this objective: three
            // children leave two.
            exitScript.nbObjectives = objectives.transform.childCount - 1;
            if (exitScript.nbObjectives == 0) {
                exitScript.ChangeColor();
                GameObject.Find("AudioController").GetComponent<AudioController>().PlayJC();
            }
            GameObject.Find("AudioController").GetComponent<AudioController>().PlayObjectivesSound();
            Destroy(gameObject);
        }
    }
}
