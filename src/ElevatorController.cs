/*
 * Shuttles a platform between two marker transforms. Changetarget picks the next target from the
 * text state and reschedules itself through Invoke every resettime seconds. FixedUpdate steps the
 * platform toward the stored target at speed units per second, so a resettime shorter than the
 * trip turns it back early.
 */
using UnityEngine;

public class ElevatorController : MonoBehaviour
{
    public Transform movingplatform;
    public Transform position2;
    public Transform position1;
    public Vector3 newposition;
    public string currentstate;
    public float speed;
    public float resettime;
  
    void Start()
    {
        Changetarget();
    }

    private void FixedUpdate()
    {
        //Move moving platform
        movingplatform.position = Vector3.MoveTowards(movingplatform.position, newposition, speed * Time.deltaTime);
    }

    // Reset platform status and position
    void Changetarget()
    {
        switch (currentstate)
        {
            //Move to position 2
            case "Moving To Position 1":
                currentstate = "Moving To Position 2";
                newposition = position2.position;
                break;
            //Move to position 1
            case "Moving To Position 2":
                currentstate = "Moving To Position 1";
                newposition = position1.position;
                break;
            //Initial Move (To position 2)
            case string t when t == System.String.Empty:
                currentstate = "Moving To Position 2";
                newposition = position2.position;
                break;
        }
        //Reset position after passed time
        Invoke("Changetarget", resettime);
    }
}
