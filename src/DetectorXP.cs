/*
 * Mirrors the negative-X detector for the positive-X side: Wall contact clears freeXP, WallClimb
 * also sets canClimbXP and keeps the wall in wallXP, and Exit restores them. Stay repeats Enter
 * each physics step, so a wall still touching restores the blocked state after another one exits.
 */
using UnityEngine;

public class DetectorXP : MonoBehaviour {
    private DetectorController controller;

    // Use this for initialization
    void Start () {
        // Requires a DetectorController on this object or an ancestor before the first contact.
        controller = GetComponentInParent<DetectorController>();
    }
	
	void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Wall"))
        {
            controller.freeXP = false;
        }
        else if (other.gameObject.CompareTag("WallClimb"))
        {
            controller.freeXP = false;
            controller.canClimbXP = true;
            controller.wallXP = other.gameObject;
        }
    }
    void OnTriggerStay(Collider other)
    {
        if (other.gameObject.CompareTag("Wall"))
        {
            controller.freeXP = false;
        }
        else if (other.gameObject.CompareTag("WallClimb"))
        {
            controller.freeXP = false;
            controller.canClimbXP = true;
            controller.wallXP = other.gameObject;
        }
    }
    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("Wall"))
        {
            controller.freeXP = true;
        }
        else if (other.gameObject.CompareTag("WallClimb"))
        {
            controller.freeXP = true;
            controller.canClimbXP = false;
            controller.wallXP = null;
        }
    }
}
