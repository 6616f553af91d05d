/*
 * Reports a wall on one Z side to the parent DetectorController, like the X detectors, but which
 * side's fields it writes depends on gravity. It reads gravityType from the GravityController on
 * the object tagged LevelRules at every event. Under Normal gravity it writes freeZN, canClimbZN
 * and wallZN; under Inverted it writes the matching ZP fields. If gravityType is neither of these,
 * its events change nothing.
 */
using UnityEngine;

public class DetectorZN : MonoBehaviour {
    private DetectorController controller;
    private GravityController gravityController;

    // Use this for initialization
    void Start () {
        controller = GetComponentInParent<DetectorController>();
        // Start needs an object tagged LevelRules that carries a GravityController, or the gravity
        // checks below cannot run.
        gravityController = GameObject.FindWithTag("LevelRules").GetComponent<GravityController>();
    }
	
	void OnTriggerEnter(Collider other)
    {
        // Gravity is read per event rather than cached, so after a switch the next Stay writes the
        // other side's fields.
        if(gravityController.gravityType == GravityController.GravityType.Normal)
        { 
            if (other.gameObject.CompareTag("Wall"))
            {
                controller.freeZN = false;
            }
            else if (other.gameObject.CompareTag("WallClimb"))
            {
                controller.freeZN = false;
                controller.canClimbZN = true;
                controller.wallZN = other.gameObject;
            }
        }
        else if(gravityController.gravityType == GravityController.GravityType.Inverted)
        {
            if (other.gameObject.CompareTag("Wall"))
            {
                controller.freeZP = false;
            }
            else if (other.gameObject.CompareTag("WallClimb"))
            {
                controller.freeZP = false;
                controller.canClimbZP = true;
                controller.wallZP = other.gameObject;
            }
        }
    }
    void OnTriggerStay(Collider other)
    {
        // Stay re-asserts the blocked state each physics step, so a wall still in contact
        // overrides an Exit fired by another wall leaving.
        if (gravityController.gravityType == GravityController.GravityType.Normal)
        {
            if (other.gameObject.CompareTag("Wall"))
            {
                controller.freeZN = false;
            }
            else if (other.gameObject.CompareTag("WallClimb"))
            {
                controller.freeZN = false;
                controller.canClimbZN = true;
                controller.wallZN = other.gameObject;
            }
        }
        else if (gravityController.gravityType == GravityController.GravityType.Inverted)
        {
            if (other.gameObject.CompareTag("Wall"))
            {
                controller.freeZP = false;
            }
            else if (other.gameObject.CompareTag("WallClimb"))
            {
                controller.freeZP = false;
                controller.canClimbZP = true;
                controller.wallZP = other.gameObject;
            }
        }
    }
    void OnTriggerExit(Collider other)
    {
        // The side freed on exit is chosen by the gravity at the moment of exit, not the gravity
        // at entry.
        if (gravityController.gravityType == GravityController.GravityType.Normal)
        {
            if (other.gameObject.CompareTag("Wall"))
            {
                controller.freeZN = true;
            }
            else if (other.gameObject.CompareTag("WallClimb"))
            {
                controller.freeZN = true;
                controller.canClimbZN = false;
                controller.wallZN = null;
            }
        }
        else if (gravityController.gravityType == GravityController.GravityType.Inverted)
        {
            if (other.gameObject.CompareTag("Wall"))
            {
                controller.freeZP = true;
            }
            else if (other.gameObject.CompareTag("WallClimb"))
            {
                controller.freeZP = true;
                controller.canClimbZP = false;
                controller.wallZP = null;
            }
        }
    }
}
