/*
 * Tracks ground contact for the parent DetectorController. Touching any Floor, Wall or WallClimb
 * object clears is_falling and records that object as floor.
 */
using UnityEngine;

public class DetectorYN : MonoBehaviour {
    private DetectorController controller;
    private GravityController gravityController;

    void Start () {
        controller = GetComponentInParent<DetectorController>();
        gravityController = GameObject.FindWithTag("LevelRules").GetComponent<GravityController>();
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Floor") || other.gameObject.CompareTag("Wall")
            || other.gameObject.CompareTag("WallClimb"))
        {
            controller.is_falling = false;
            controller.floor = other.gameObject;
        }
    }
    /// <summary>
    /// Repeating Enter each step matters when standing across two surfaces: leaving one fires Exit
    /// and marks falling, and the next Stay from the other surface clears it again.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        if (other.gameObject.CompareTag("Floor") || other.gameObject.CompareTag("Wall")
            || other.gameObject.CompareTag("WallClimb"))
        {
            controller.is_falling = false;
            controller.floor = other.gameObject;
        }
    }
    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("Floor") || other.gameObject.CompareTag("Wall")
            || other.gameObject.CompareTag("WallClimb"))
        {
            controller.is_falling = true;
            // floor becomes null on any exit, so it names the surface last reported by Enter or
            // Stay.
            controller.floor = null;
        }
    }
}
