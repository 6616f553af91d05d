/*
 * Makes an exit that opens once every objective is counted off and then moves the player on. Start
 * counts the children of the Objectives object into nbObjectives and hides the exit particles;
 * ChangeColor shows them and swaps in the open material. When the player enters with nbObjectives
 * at zero or below, the level is marked done in the save and, unless nextLevel is "None", the next
 * scene loads through LevelRulesController after a short pause.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ExitController : MonoBehaviour
{
    private GameObject particles;
    private GameObject objectives;
    public int nbObjectives;
    public Material mat;
    private GravityController gravityController;
    private LevelRulesController levelRulesController;
    /// <summary>
    /// "None" keeps the player on this level after the save is written.
    /// </summary>
    public string nextLevel = "None";
    public ParticleSystem system;
    private Scene currentScene;
    private Save save;
    private GameObject saveController;

    void Start()
    {
        particles = GameObject.Find("ExitParticles");
        particles.SetActive(false);
        objectives = GameObject.Find("Objectives");
        nbObjectives = objectives.transform.childCount;
        gravityController = GameObject.FindWithTag("LevelRules").GetComponent<GravityController>();
        levelRulesController = GameObject.FindWithTag("LevelRules").GetComponent<LevelRulesController>();
        saveController = GameObject.Find("SaveController");
        save = saveController.GetComponent<Save>();
        currentScene = SceneManager.GetActiveScene();
    }

    private void Update()
    {
        //Reverse when going down
        if (particles.activeSelf)
        {
            // Gravity types are 1, 0 and -1, giving modifiers of -0.1, 0 and 0.1; since
            // Physics.gravity is flipped by the same type, the particles drift upward under both
            // normal and inverted gravity.
            system.gravityModifier = -0.1f * (int)gravityController.gravityType;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        //If player arrives on Exit and all objectives have been collected
        if (other.CompareTag("Player") && nbObjectives <= 0)
        {
            // The save is written before the level check, so a level whose nextLevel is "None" is
            // still recorded.
            UpdateSave();
            ChangeLevel();
        }
    }

    void ChangeLevel()
    {
        //Change lavel only if nextLevel is not default value
        if (nextLevel != "None")
        {
            StartCoroutine(LoadNextLevel());
        }
    }

    public void ChangeColor()
    {
        particles.SetActive(true);
        MeshRenderer mr = transform.gameObject.GetComponent<MeshRenderer>();
        mr.material = mat;
    }

    //Load new level
    IEnumerator LoadNextLevel()
    {
        yield return new WaitForSeconds(0.15f);
        StartCoroutine(levelRulesController.LoadScene(nextLevel));
    }

    private void UpdateSave()
    {
        // Only scenes named Level1 to Level12 are recorded; any other name leaves the save
        // unchanged.
        switch (currentScene.name)
        {
            case "Level1":
                save.level1 = true;
                break;
            case "Level2":
                save.level2 = true;
                break;
            case "Level3":
                save.level3 = true;
                break;
            case "Level4":
                save.level4 = true;
                break;
            case "Level5":
                save.level5 = true;
                break;
            case "Level6":
                save.level6 = true;
                break;
            case "Level7":
                save.level7 = true;
                break;
            case "Level8":
                save.level8 = true;
                break;
            case "Level9":
                save.level9 = true;
                break;
            case "Level10":
                save.level10 = true;
                break;
            case "Level11":
                save.level11 = true;
                break;
            case "Level12":
                save.level12 = true;
                break;
        }
    }
}
