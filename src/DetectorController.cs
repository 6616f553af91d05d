/*
 * Holds per-direction contact flags for a detector: free and climbable for each horizontal side
 * (negative and positive X and Z), plus upward-free and falling, with the wall and floor objects
 * found there. Start opens every side, clears climbing and marks falling.
 */
using UnityEngine;

public class DetectorController : MonoBehaviour
{
    public bool freeXN;
    public bool freeXP;
    public bool freeZN;
    public bool freeZP;
    public bool canClimbXN;
    public bool canClimbXP;
    public bool canClimbZN;
    public bool canClimbZP;
    public GameObject wallXN;
    public GameObject wallXP;
    public GameObject wallZN;
    public GameObject wallZP;
    public bool is_falling;
    public bool freeYP;
    public GameObject floor;

    // Start is called before the first frame update
    void Start()
    {
        freeXN = true;
        freeXP = true;
        freeZN = true;
        freeZP = true;
        canClimbXN = false;
        canClimbXP = false;
        canClimbZN = false;
        canClimbZP = false;
        is_falling = true;
        freeYP = true;
    }
}
