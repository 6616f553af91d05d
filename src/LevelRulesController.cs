/*
 * Runs level-wide rules for each scene. On Start it plays the incoming transition, reads the Save
 * on the SaveController object and, in the two level-select scenes, paints completed levels with
 * the done material. While loading is false, Escape backs out to a menu chosen from the scene name
 * and R reloads the scene; gravitySetCountdown is a one-shot request forwarded to the
 * GravityController. Each load goes through LoadScene, which resets gravity and holds the new
 * scene back until the outgoing transition finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelRulesController : MonoBehaviour
{
    private GravityController gravityController;
    private TransitionController transitionController;
    private Scene currentScene;

    public bool gravitySetCountdown;
    public int gravityCountdown = 300;
    public bool playerCanBlink = true;
    public bool playerCanChangeShape = true;
    /// <summary>
    /// Starts true, so Escape and R are ignored while it stays true; LoadScene sets it again at
    /// once, so a held Escape key cannot start a second load.
    /// </summary>
    public bool loading = true;
    public bool doingTransition;

    //Single-player menu buttons
    private GameObject one;
    private GameObject two;
    private GameObject three;
    private GameObject four;
    private GameObject five;
    private GameObject six;
    private GameObject seven;
    private GameObject eight;
    private GameObject nine;
    private GameObject ten;
    private GameObject eleven;
    private GameObject twelve;

    //Save
    private GameObject saveController;
    private Save save;

    public Material done;


    private void Start()
    {
        //Get components in Rules game object
        gravityController = GetComponent<GravityController>();
        transitionController = GetComponent<TransitionController>();

        //Get current scene
        currentScene = SceneManager.GetActiveScene();

        //Add level transition
        StartCoroutine(transitionController.TransitionOut());

        //Get complete level(s) in save file and put them in green in single-player menu
        saveController = GameObject.Find("SaveController");
        save = saveController.GetComponent<Save>();

        // Buttons one to eight live in SinglePlayerMenu and nine to twelve in SPM2; a finished
        // level recolours the children of its button.
        if (SceneManager.GetActiveScene().name == "SinglePlayerMenu")
        {
            one = GameObject.Find("One");
            two = GameObject.Find("Two");
            three = GameObject.Find("Three");
            four = GameObject.Find("Four");
            five = GameObject.Find("Five");
            six = GameObject.Find("Six");
            seven = GameObject.Find("Seven");
            eight = GameObject.Find("Eight");

            if (save.level1)
            {
                ChangeColor(one);
            }
            if (save.level2)
            {
                ChangeColor(two);
            }
            if (save.level3)
            {
                ChangeColor(three);
            }
            if (save.level4)
            {
                ChangeColor(four);
            }
            if (save.level5)
            {
                ChangeColor(five);
            }
            if (save.level6)
            {
                ChangeColor(six);
            }
            if (save.level7)
            {
                ChangeColor(seven);
            }
            if (save.level8)
            {
                ChangeColor(eight);
            }
        }
        if (SceneManager.GetActiveScene().name == "SPM2")
        {
            nine = GameObject.Find("Nine");
            ten = GameObject.Find("Ten");
            eleven = GameObject.Find("Eleven");
            twelve = GameObject.Find("Twelve");

            if (save.level9)
            {
                ChangeColor(nine);
            }
            // For levels 10 to 12 the recolouring goes one level deeper: each child of the button
            // is passed to ChangeColor, which paints that child's own children.
            if (save.level10)
            {
                foreach (Transform child in ten.transform)
                {
                    ChangeColor(child.gameObject);
                }
            }
            if (save.level11)
            {
                foreach (Transform child in eleven.transform)
                {
                    ChangeColor(child.gameObject);
                }
            }
            if (save.level12)
            {
                foreach (Transform child in twelve.transform)
                {
                    ChangeColor(child.gameObject);
                }
            }
        }
    }

    private void Update()
    {
        if (!loading)
        {
            //Load previous scene
            if (Input.GetKey("escape"))
            {
                // The network manager is destroyed on every Escape, multiplayer or not.
                Destroy(GameObject.Find("NetworkManager"));
                // Names are tested in order, so any name containing "MP" goes to MenuMultiplayer;
                // "Level10" contains "10" and returns to SPM2, while "Level1" misses every digit
                // test and returns to SinglePlayerMenu.
                if (currentScene.name.Contains("MP"))
                {
                    StartCoroutine(LoadScene("MenuMultiplayer"));

                }
                else if (currentScene.name.Contains("9") || currentScene.name.Contains("10") || currentScene.name.Contains("11") || currentScene.name.Contains("12"))
                {
                    StartCoroutine(LoadScene("SPM2"));
                }
                else if (currentScene.name.Contains("Level"))
                {
                    StartCoroutine(LoadScene("SinglePlayerMenu"));
                }
                else
                {
                    StartCoroutine(LoadScene("Main Menu"));
                }
            }
            //Restart the scene
            else if (Input.GetKeyDown("r"))
            {
                StartCoroutine(LoadScene());
            }
        }

        //Set coundown for gravity
        if (gravitySetCountdown)
        {
            gravityController.SetCountdown(gravityCountdown);
            // Clearing the flag right away sets the countdown once per request instead of
            // restarting it every frame.
            gravitySetCountdown = false;
        }
    }

    //Reload current scene with transition
    public IEnumerator LoadScene()
    {
        loading = true;
        // Physics.gravity is global and survives scene loads, so it is reset before the next scene
        // starts.
        gravityController.ResetGravity();
        //Load scene in background with transition
        AsyncOperation aSync = SceneManager.LoadSceneAsync(currentScene.name, LoadSceneMode.Single);
        // With activation held, the scene loads in the background and switches only after
        // TransitionIn completes.
        aSync.allowSceneActivation = false;
        yield return StartCoroutine(transitionController.TransitionIn());
        aSync.allowSceneActivation = true;
        yield return aSync;
    }

    //Load new scene with transition
    public IEnumerator LoadScene(string nextSceneName)
    {
        loading = true;
        gravityController.ResetGravity();
        //Load scene in background with transition
        AsyncOperation aSync = SceneManager.LoadSceneAsync(nextSceneName, LoadSceneMode.Single);
        aSync.allowSceneActivation = false;
        yield return StartCoroutine(transitionController.TransitionIn());
        aSync.allowSceneActivation = true;
        yield return aSync;

    }

    /// <summary>
    /// Non-coroutine entry point for restarting the current scene.
    /// </summary>
    public void LoadSceneWhenDie()
    {
        StartCoroutine(LoadScene());
    }

    //If level completed in singleplayer, color the level in green in single-player menu
    void ChangeColor(GameObject obj)
    {
        // Only direct children get the material; the object passed in keeps its own.
        foreach (Transform child in obj.transform)
        {
            child.gameObject.GetComponent<MeshRenderer>().material = done;
        }
    }
}
