/*
 * Slides a full-screen image across the TransitionCanvas to cover and uncover scene changes, and
 * reports back through flags on the LevelRulesController on the same object. TransitionIn moves
 * the image from −destImage to the centre and sets doingTransition. TransitionOut moves it from
 * the centre to destImage, hides the canvas and clears doingTransition. With activated false both
 * skip the motion, but TransitionOut still clears loading.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TransitionController : MonoBehaviour {
    LevelRulesController levelRulesController;
    public bool activated = true;
    /// <summary>
    /// Units per frame, not per second, because MoveTowards uses it without Time.deltaTime. With
    /// the default 500, the (2000, 2000) offset, about 2828 units, takes 6 frames.
    /// </summary>
    public int transitionSpeed = 500;
    public Vector3 destImage = new Vector3(-2000, -2000, 0);
    GameObject canvas;
    GameObject image;

    // Use this for initialization
    void Start () {
        levelRulesController = GetComponent<LevelRulesController>();
        if (activated)
        {
            canvas = GameObject.FindWithTag("TransitionCanvas");
            // The image must be the canvas's first child.
            image = canvas.transform.GetChild(0).gameObject;
        }
    }
	
    public IEnumerator TransitionOut()
    {
        if (activated)
        {
            image.transform.localPosition = new Vector3(0, 0, 0);
            // Yielding the started coroutine waits for the slide to finish before the canvas is
            // hidden.
            yield return StartCoroutine(Transition(destImage));
            canvas.gameObject.SetActive(false);
            levelRulesController.doingTransition = false;
        }

        // loading is cleared one frame after the slide ends, or one frame after the call when not
        // activated.
        yield return null;
        levelRulesController.loading = false;
    }

    public IEnumerator TransitionIn()
    {
        if (activated)
        {
            levelRulesController.doingTransition = true;
            canvas.gameObject.SetActive(true);
            image.transform.localPosition = -destImage;
            yield return StartCoroutine(Transition(new Vector3(0, 0, 0)));
        }
        yield return null;
    }

    IEnumerator Transition(Vector3 destination)
    {
        while (image.transform.localPosition != destination)
        {
            image.transform.localPosition = Vector3.MoveTowards(image.transform.localPosition,
                                                                destination,
                                                                transitionSpeed);
            yield return null;
        }

        yield return null;
    }
}
