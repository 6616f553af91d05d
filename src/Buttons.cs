/*
 * Drives the main menu from the mouse. Every frame it raycasts from the main camera through the
 * cursor and sets hover flags on the Hover, TutorialHover and CubeRotate components of the menu
 * objects. On a left click it acts on those flags. The flags persist between frames, so the click
 * section reads whatever the hover section last left, checking tutorial, then single player,
 * multiplayer and exit in that order. Scene loads go through the LevelRulesController's LoadScene
 * coroutine. All objects are found by name or tag in Start, so the menu scene must contain each of
 * them.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Buttons : MonoBehaviour {
    #region variables

    Camera camera1;
    GameObject BNR;
    GameObject singlePlayer;
    GameObject tutorial;
    GameObject multiPlayer;
    GameObject exit;
    GameObject cubeSP;
    GameObject cubeMP1;
    GameObject cubeMP2;
    GameObject objectHit;
    LevelRulesController levelRulesController;
    #endregion

    // Use this for initialization
    void Start() {
        camera1 = GameObject.Find("Main Camera").GetComponent<Camera>();
        singlePlayer = GameObject.Find("SinglePlayer");
        tutorial = GameObject.Find("Tutorial");
        multiPlayer = GameObject.Find("MultiPlayer");
        exit = GameObject.Find("Exit");
        BNR = GameObject.Find("BNR");
        cubeSP = GameObject.Find("CubeSP");
        cubeMP1 = GameObject.Find("CubeMP1");
        cubeMP2 = GameObject.Find("CubeMP2");
        levelRulesController = GameObject.FindWithTag("LevelRules").GetComponent<LevelRulesController>();
    }

    // Update is called once per frame
    void Update()
    {
        #region getHoveredComponent
        RaycastHit hit;
        var ray = camera1.ScreenPointToRay(Input.mousePosition);

        if (Physics.Raycast(ray, out hit))
        {
            var selection = hit.transform;
            objectHit = selection.gameObject;

            #region hover
            // The bobbing button's up and down marker objects also count as the button, so the
            // hover holds while the button moves over them.
            if (objectHit == singlePlayer || objectHit == singlePlayer.GetComponent<Hover>().up || objectHit == singlePlayer.GetComponent<Hover>().down)
            {
                singlePlayer.GetComponent<Hover>().aimedAt = true;
                cubeSP.GetComponent<CubeRotate>().rotate = true;
                // Hovering single player also sets aimedAtSP, which slides the tutorial button out
                // alongside it. aimedAt is cleared so that a click here isn't taken by the
                // tutorial check, which the clicks test first.
                tutorial.GetComponent<TutorialHover>().aimedAtSP = true;
                tutorial.GetComponent<TutorialHover>().aimedAt = false;
            }
            else if (objectHit == tutorial)
            {
                // Only the tutorial flag is set here, and flags left by an earlier hover stay on.
                // Because the tutorial check runs first in the clicks, a click still loads the
                // tutorial.
                tutorial.GetComponent<TutorialHover>().aimedAt = true;
            }
            else if (objectHit == multiPlayer || objectHit == multiPlayer.GetComponent<Hover>().up || objectHit == multiPlayer.GetComponent<Hover>().down)
            {
                multiPlayer.GetComponent<Hover>().aimedAt = true;
                cubeMP1.GetComponent<CubeRotate>().rotate = true;
                cubeMP2.GetComponent<CubeRotate>().rotate = true;
                // Flags left set by an earlier hover over a button that the clicks check first
                // are cleared, so a click here loads the multiplayer menu.
                tutorial.GetComponent<TutorialHover>().aimedAt = false;
                singlePlayer.GetComponent<Hover>().aimedAt = false;
            }
            else if (objectHit == exit || objectHit == exit.GetComponent<Hover>().up || objectHit == exit.GetComponent<Hover>().down)
            {
                exit.GetComponent<Hover>().aimedAt = true;
                tutorial.GetComponent<TutorialHover>().aimedAt = false;
                singlePlayer.GetComponent<Hover>().aimedAt = false;
                multiPlayer.GetComponent<Hover>().aimedAt = false;
            }
            else
            {
                // A hit on any other collider resets every flag and stops every cube. When the ray
                // hits nothing at all, this whole block is skipped and the last flags stay set.
                singlePlayer.GetComponent<Hover>().aimedAt = false;
                tutorial.GetComponent<TutorialHover>().aimedAt = false;
                tutorial.GetComponent<TutorialHover>().aimedAtSP = false;
                multiPlayer.GetComponent<Hover>().aimedAt = false;
                exit.GetComponent<Hover>().aimedAt = false;
                cubeSP.GetComponent<CubeRotate>().rotate = false;
                cubeMP1.GetComponent<CubeRotate>().rotate = false;
                cubeMP2.GetComponent<CubeRotate>().rotate = false;
            }
            #endregion

            // Clicking the BNR object asks its AlwaysHover to play its shrink pulse.
            if (Input.GetMouseButtonDown(0) && objectHit == BNR)
            {
                AlwaysHover BNRScript = BNR.GetComponent<AlwaysHover>();
                BNRScript.doFlip = true;
            }
        }
        #endregion

        #region Clicks
        // This runs whether or not the ray hit anything this frame, because it acts only on the
        // stored flags.
        if (Input.GetMouseButtonDown(0) && tutorial.GetComponent<TutorialHover>().aimedAt)
        {
            StartCoroutine(levelRulesController.LoadScene("Tutorial"));
        }
        else if (Input.GetMouseButtonDown(0) && singlePlayer.GetComponent<Hover>().aimedAt)
        {
            StartCoroutine(levelRulesController.LoadScene("SinglePlayerMenu"));
        }
        else if (Input.GetMouseButtonDown(0) && multiPlayer.GetComponent<Hover>().aimedAt)
        {
            StartCoroutine(levelRulesController.LoadScene("MenuMultiplayer"));
        }
        else if (Input.GetMouseButtonDown(0) && exit.GetComponent<Hover>().aimedAt)
        {
            // Application.Quit does nothing when running inside the editor.
            Application.Quit();
        }
        #endregion
    }
}
