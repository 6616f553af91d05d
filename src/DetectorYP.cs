/*
 * Clears the parent controller's freeYP while a Wall or WallClimb contact lasts and sets it on
 * exit; climbable walls block here but are not recorded as climbable.
 */
using UnityEngine;

public class DetectorYP : MonoBehaviour {
    private DetectorController controller;

    // Use this for initialization
    void Start () {
        controller = GetComponentInParent<DetectorController>();
    }
	
	void OnTriggerEnter (Collider other)
    {
        if (other.CompareTag("Wall") || other.CompareTag("WallClimb"))
        {
            controller.freeYP = false;
        }
    }
    void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Wall") || other.CompareTag("WallClimb"))
        {
            controller.freeYP = false;
        }
    }
    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Wall") || other.CompareTag("WallClimb"))
        {
            controller.freeYP = true;
        }
    }
}
