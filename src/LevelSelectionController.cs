/*
 * Loads the scene named by level, through the level rules controller's coroutine, 0.15 seconds
 * after an object named DetectorYN enters this trigger.
 */
using UnityEngine;
using System.Collections;

public class LevelSelectionController : MonoBehaviour {
    LevelRulesController levelRulesController;
    public string level;

    // Use this for initialization
    void Start () {
        levelRulesController = GameObject.FindWithTag("LevelRules").GetComponent<LevelRulesController>();
        print(this);
    }

    void OnTriggerEnter(Collider other) {
        if (other.name == "DetectorYN") {
            StartCoroutine(LoadLevel());
        }
    }

    IEnumerator LoadLevel() {
        // Each trigger entry starts its own delayed load.
        yield return new WaitForSeconds(0.15f);
        StartCoroutine(levelRulesController.LoadScene(level));
    }
}
