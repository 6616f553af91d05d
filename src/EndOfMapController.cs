using UnityEngine;
using UnityEngine.SceneManagement;

public class EndOfMapController : MonoBehaviour
{
    private LevelRulesController levelRulesController;

    private void Start()
    {
        levelRulesController = GameObject.FindWithTag("LevelRules").GetComponent<LevelRulesController>();
    }

    void OnTriggerEnter(Collider other)
    {
        //Restart the level when the player reaches the end of the map
        if (other.gameObject.CompareTag("Player"))
        {
            // The end of the map reloads the current scene; the coroutine runs on this object.
            StartCoroutine(levelRulesController.LoadScene());
        }
    }
}
