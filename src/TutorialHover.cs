/*
 * Slides the tutorial button toward the "TutorialLeft" marker while Buttons sets aimedAt or
 * aimedAtSP, and back toward "TutorialRight" once both are cleared. It moves at 0.8 units per
 * second every frame and rests at whichever marker it reaches.
 */
using UnityEngine;

public class TutorialHover : MonoBehaviour {
    public bool aimedAt;
    public bool aimedAtSP;
    GameObject target;
    public GameObject right;
    public GameObject left;

    // Use this for initialization
    void Start () {
        right = GameObject.Find("TutorialRight");
        left = GameObject.Find("TutorialLeft");
        target = left;
    }
	
	// Update is called once per frame
	void Update ()
    {
        // Either flag pulls the button out, so hovering single player shows the tutorial option
        // too.
        if (aimedAt || aimedAtSP)
        {
            target = left;
            transform.position = Vector3.MoveTowards(transform.position,
                                                     target.transform.position,
                                                     0.8f * Time.deltaTime);
        }
        else if (!aimedAt && !aimedAtSP)
        {
            target = right;
            transform.position = Vector3.MoveTowards(transform.position,
                                                     target.transform.position,
                                                     0.8f * Time.deltaTime);
        }


    }
}
