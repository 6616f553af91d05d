/*
 * Makes a menu button bob between its own up and down marker objects while Buttons keeps aimedAt
 * set. When the flag is cleared, the button stops wherever it is. The markers are chosen in Start
 * by the object's name, so only objects named SinglePlayer, MultiPlayer or Exit have them looked
 * up.
 */
using UnityEngine;

public class Hover : MonoBehaviour {
    public bool aimedAt;
    GameObject target;
    public GameObject up;
    public GameObject down;
    
	// Use this for initialization
	void Start () {
		if (this.gameObject.name == "SinglePlayer")
        {
            up = GameObject.Find("SinglePlayerUp");
            down = GameObject.Find("SinglePlayerDown");
        }
        else if (this.gameObject.name == "MultiPlayer")
        {
            up = GameObject.Find("MultiPlayerUp");
            down = GameObject.Find("MultiPlayerDown");
        }
        else if (this.gameObject.name == "Exit")
        {
            up = GameObject.Find("ExitUp");
            down = GameObject.Find("ExitDown");
        }
        // For any other name, up and down keep whatever they held before Start.
        target = up;
    }
	
	// Update is called once per frame
	void Update () {
        if (aimedAt)
        {
            transform.position = Vector3.MoveTowards(transform.position,
                                                     target.transform.position,
                                                     0.5f * Time.deltaTime);

            // Same arrival test as the banner: MoveTowards lands exactly on the marker, and then
            // the target swaps.
            if (transform.position == up.transform.position)
            {
                target = down;
            }
            else if (transform.position == down.transform.position)
            {
                target = up;
            }
        }
    }


}
