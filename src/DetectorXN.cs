/*
 * Reports to the parent DetectorController whether the negative-X side is blocked, from this
 * trigger's contacts. Wall clears freeXN; WallClimb also sets canClimbXN and stores the wall in
 * wallXN. Exit undoes this. Stay repeats Enter every physics step, so if two walls touch and one
 * leaves, the Exit that frees the side is overridden by the other wall's next Stay.
 */
using UnityEngine;

public class DetectorXN : MonoBehaviour {
    private DetectorController controller;

    // Use this for initialization
    void Start () {
        // The controller must sit on this object or an ancestor, or every trigger event below
        // fails.
        controller = GetComponentInParent<DetectorController>();
    }
	
	void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Wall"))
        {
            controller.freeXN = false;
        }
        else if (other.gameObject.CompareTag("WallClimb"))
        {
            controller.freeXN = false;
            controller.canClimbXN = true;
            controller.wallXN = other.gameObject;
        }
    }
    void OnTriggerStay(Collider other)
    {
        if (other.gameObject.CompareTag("Wall"))
        {
            controller.freeXN = false;
        }
        else if (other.gameObject.CompareTag("WallClimb"))
        {
            controller.freeXN = false;
            controller.canClimbXN = true;
            controller.wallXN = other.gameObject;
        }
    }
    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("Wall"))
        {
            controller.freeXN = true;
        }
        else if (other.gameObject.CompareTag("WallClimb"))
        {
            controller.freeXN = true;
            controller.canClimbXN = false;
            controller.wallXN = null;
        }
    }
}
