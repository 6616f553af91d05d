/*
 * Coroutine that kills the current player unless its PlayerControllerBase has god_mode set. It
 * plays the death sound, spawns the remains prefab at this object's position and rotation, and
 * hides the player. After two seconds it calls LoadSceneWhenDie on the level rules.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DeathController : MonoBehaviour
{
    private GameObject player;
    private AudioController audioController;
    private LevelRulesController levelRulesController;
    private PlayerShapeController shapeController;
    public GameObject remains;

    void Start()
    {
        player = GameObject.FindWithTag("Player");
        audioController = GameObject.Find("AudioController").GetComponent<AudioController>();
        GameObject levelRules = GameObject.FindWithTag("LevelRules");
        levelRulesController = levelRules.GetComponent<LevelRulesController>();
        shapeController = levelRules.GetComponent<PlayerShapeController>();
    }

    public IEnumerator LauchDestruction()
    {
        // Read at call time, so it targets whichever object the shape controller reports then, not
        // the one found in Start.
        player = shapeController.Player;
        if (!player.GetComponent<PlayerControllerBase>().god_mode)
        {
            audioController.PlayDeathSound();

            GameObject splash = Instantiate(remains, transform.position, transform.rotation);
            player.SetActive(false);

            yield return new WaitForSeconds(2f);
            levelRulesController.LoadSceneWhenDie();
        }
    }
}
