/*
 * The mirror of the negative-Z detector: under Normal gravity it writes freeZP, canClimbZP and
 * wallZP; under Inverted it writes the ZN fields. Gravity comes from the GravityController on the
 * LevelRules-tagged object and is checked at every event, so the mapping follows gravity changes
 * as they happen. Wall contact only blocks the side; WallClimb also marks it climbable and stores
 * the wall; Exit restores both.
 */
using UnityEngine;

public class DetectorZP : MonoBehaviour {
    private DetectorController controller;
    private GravityController gravityController;

    // Use this for initialization
    void Start () {
        controller = GetComponentInParent<DetectorController>();
        // FindWithTag runs once here, so a LevelRules object with a GravityController must already
        // exist when Start runs.
        gravityController = GameObject.FindWithTag("LevelRules").GetComponent<GravityController>();
    }
	
	void OnTriggerEnter(Collider other)
    {
        // With any gravity type other than Normal or Inverted, this detector's events leave the
        // controller untouched.
        if (gravityController.gravityType == GravityController.GravityType.Normal)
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
        else if (gravityController.gravityType == GravityController.GravityType.Inverted)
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
    }
    void OnTriggerStay(Collider other)
    {
        // Stay repeats Enter each step, so another wall still touching re-blocks the side after
        // one wall exits.
        if (gravityController.gravityType == GravityController.GravityType.Normal)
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
        else if (gravityController.gravityType == GravityController.GravityType.Inverted)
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
    }
    void OnTriggerExit(Collider other)
    {
        // Exit uses the gravity at exit time to choose which side to free.
        if (gravityController.gravityType == GravityController.GravityType.Normal)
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
        else if (gravityController.gravityType == GravityController.GravityType.Inverted)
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
    }
}
