using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;


public class CameraControllerMulti : NetworkBehaviour {

    /// <summary>
    /// Quadrant of the camera relative to the player, by the signs of x and z (P positive, N
    /// negative).
    /// </summary>
    public enum CameraRelativePosition { XPZP, XNZP, XNZN, XPZN };

    public float zoom_speed = .03f;

    float zoomMax;

    public bool is_rotating = false;

    public CameraRelativePosition relative_position = CameraRelativePosition.XPZP;
    
    public float rotation_speed = 2f;

    public Vector3 offset;
    Vector3 offset_start;

    GameObject player;

    // Use this for initialization
    void Start()
    {
        player = transform.parent.gameObject;
        offset = transform.position - player.transform.position;
        offset_start = offset;
        // Zoom is capped at three times the starting distance.
        zoomMax = 3 * offset_start.magnitude;
        if (!isLocalPlayer) transform.LookAt(player.transform);

    }

    // Update is called once per frame
    void LateUpdate()
    {
        // Only the local player's camera reads this machine's keys, and not while it is rotating.
        if (!isLocalPlayer || is_rotating) return;
        // Zoom in / out
        if (Input.GetKey(KeyCode.DownArrow))
        {
            // Holding Down grows the offset by zoom_speed each frame, about 3%; on release it
            // shrinks back to the starting distance.
            offset *= 1 + zoom_speed;
            if (offset.magnitude > zoomMax)
                offset = offset_start * 3;
        }
        else if (offset.magnitude > offset_start.magnitude)
        {
            offset *= 1 - zoom_speed;
            if (offset.magnitude < offset_start.magnitude)
                offset = offset_start;
        }

        transform.position = player.transform.position + offset;


        // keep looking at player while rotating 
        if (Input.GetKey(KeyCode.LeftArrow) && !Input.GetKey(KeyCode.RightArrow))
        {
            StartCoroutine(RotateAroundPlayer(-1));
        }
        else if (Input.GetKey(KeyCode.RightArrow) && !Input.GetKey(KeyCode.LeftArrow))
        {
            StartCoroutine(RotateAroundPlayer(1));
        }
    }

    IEnumerator RotateAroundPlayer(int direction)
    {
        is_rotating = true;
        // Crossing with up turns the horizontal part 90 degrees; the vertical part is added back
        // to keep the height.
        Vector3 target = Vector3.Cross(direction * Vector3.up, offset)
            + new Vector3(0, offset.y, 0);

        // The rest offset turns with it so that zoom limits apply in the new direction.
        offset_start = Vector3.Cross(direction * Vector3.up, offset_start)
            + new Vector3(0, offset_start.y, 0);

        while (offset != target)
        {
            // Zoom in / out if needed in the middle of rotating
            if (Input.GetKey(KeyCode.DownArrow))
            {
                target *= 1 + zoom_speed;
                if (target.magnitude > zoomMax)
                    target = offset_start * 3;
            }
            else if (target.magnitude > offset_start.magnitude)
            {
                target *= 1 - zoom_speed;
                if (target.magnitude < offset_start.magnitude)
                    target = offset_start;
            }

            // RotateTowards will be more fluid than Lerp and SLerp, 
            // it's easier to get the feel that we want
            offset = Vector3.RotateTowards(offset, target, rotation_speed * Time.deltaTime, 10000);
            // Height is pinned to the target so the camera only turns around the vertical axis.
            offset.y = target.y;
            transform.position = offset + player.transform.position;
            transform.LookAt(player.transform);
            yield return null;
        }

        // update the relative position of the Camera
        if (relative_position == CameraRelativePosition.XPZP && direction == 1)
        {
            relative_position = CameraRelativePosition.XPZN;
        }
        else if (relative_position == CameraRelativePosition.XPZN && direction == -1)
        {
            relative_position = CameraRelativePosition.XPZP;
        }
        else
        {
            // Steps the quadrant one place in the enum; the two branches above handle the wrap
            // between first and last.
            relative_position -= direction;
        }

        // update keys in order to always use WASD while rotating
        player.GetComponent<KeyController>().UpdateKeys();

        is_rotating = false;
    }
}
