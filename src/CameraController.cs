/*
 * Keeps the camera at a stored offset from the current player, with hold-to-zoom on the down
 * arrow, quarter-turn orbits on the left and right arrows, and a free-fly mode toggled by P.
 * LateUpdate drives followBehavior as a small state: 0 waits one frame, 1 follows, and -1 hands
 * control to the free-fly coroutine. During an orbit, is_rotating makes LateUpdate return early
 * and the orbit coroutine moves the camera itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraController : MonoBehaviour
{
    public enum CameraRelativePosition { XPZP, XNZP, XNZN, XPZN };

    public int followBehavior;
    public bool is_rotating;
    public CameraRelativePosition relative_position;

    float zoomMax;

    [SerializeField][Range(0, 2)] private float freeSpeed = 0.5f;
    public float zoom_speed = 0.03f;
    public float rotation_speed = 2f;

    public Vector3 offset;

    private Vector3 offset_start;
    private GameObject player;
    private PlayerShapeController shapeController;

    private void Start()
    {
        followBehavior = 0;
        player = GameObject.Find("Player");
        shapeController = GameObject.FindWithTag("LevelRules").GetComponent<PlayerShapeController>();
        offset = transform.position - player.transform.position;
        offset_start = offset;
        // Zoom is clamped between the starting offset length and three times it, for example 10 to
        // 30.
        zoomMax = 3 * offset_start.magnitude;
        transform.LookAt(player.transform);
        Vector3 new_rotation_euler = transform.rotation.eulerAngles;
        transform.rotation = Quaternion.Euler(new Vector3(43f, new_rotation_euler.y, new_rotation_euler.z));
    }
    private void LateUpdate()
    {
        player = shapeController.Player;
        if (is_rotating == true || followBehavior == -1)
            return;

        // State 0 costs exactly one frame before following resumes, which is also the path taken
        // after free-fly ends.
        if (followBehavior == 0)
        {
            followBehavior = 1;
            return;
        }
        if (Input.GetKeyDown(KeyCode.P))
        {
            followBehavior = -1;
            StartCoroutine(FreeBehavior());
        }
        FollowBehavior();
        return;
    }
    private void FollowBehavior()
    {
        if (Input.GetKey(KeyCode.DownArrow))
        {
            // Each frame the down arrow is held, the offset grows by zoom_speed, 3 percent by
            // default, so a length of 10 becomes 10.3.
            offset *= 1 + zoom_speed;
            if (offset.magnitude > zoomMax)
            {
                offset = offset_start * 3;
            }
        }
        else if (offset.magnitude > offset_start.magnitude)
        {
            // Once the key is released, the offset shrinks by 3 percent a frame and is clamped at
            // the starting offset.
            offset *= 1 - zoom_speed;
            if (offset.magnitude < offset_start.magnitude)
            {
                offset = offset_start;
            }
        }

        transform.position = player.transform.position + offset;
        if (Input.GetKey(KeyCode.LeftArrow) && !Input.GetKey(KeyCode.RightArrow))
        {
            // Started on every frame the key is held, but the next LateUpdate returns early on
            // is_rotating, so only one orbit runs at a time.
            StartCoroutine(RotateAroundPlayer(-1));
        }
        else if (Input.GetKey(KeyCode.RightArrow) && !Input.GetKey(KeyCode.LeftArrow))
        {
            StartCoroutine(RotateAroundPlayer(1));
        }
    }
    private IEnumerator FreeBehavior()
    {
        // Skips the frame that started free-fly: GetKeyDown(P) stays true for that whole frame,
        // and the loop would otherwise end at once.
        yield return null;
        bool keepGoing = true;
        Vector3 lastPosition = Vector3.zero;
        Vector3 targetPosition = transform.position;
        while (keepGoing)
        {
            if (Input.GetKeyDown(KeyCode.P))
            {
                keepGoing = false;
                break;
            }
            // The target moves freeSpeed units per frame along world axes, and the camera eases 12
            // percent of the gap toward it, snapping once within 0.01.
            targetPosition += GetNextDestination() * freeSpeed;
            if ((targetPosition - transform.position).magnitude < 0.01f)
            {
                transform.position = targetPosition;
            }
            else
            {
                transform.position = Vector3.Lerp(transform.position, targetPosition, 0.12f);
            }
            yield return null;
        }
        followBehavior = 0;
    }
    private Vector3 GetNextDestination()
    {
        Vector3 vectorMouvement = Vector3.zero;

        if (Input.GetKey(KeyCode.I))
            vectorMouvement += Vector3.forward;

        if (Input.GetKey(KeyCode.K))
            vectorMouvement += Vector3.back;

        if (Input.GetKey(KeyCode.J))
            vectorMouvement += Vector3.left;

        if (Input.GetKey(KeyCode.L))
            vectorMouvement += Vector3.right;

        if (Input.GetKey(KeyCode.U))
            vectorMouvement += Vector3.up;

        if (Input.GetKey(KeyCode.O))
            vectorMouvement += Vector3.down;

        return vectorMouvement;
    }
    IEnumerator RotateAroundPlayer(int direction)
    {
        is_rotating = true;

        // Crossing up with the offset turns its horizontal part a quarter turn about Y and drops
        // y, which is then added back: with direction 1, (3, 5, -4) becomes (-4, 5, -3).
        // offset_start is turned the same way so the zoom clamps match the new side.
        Vector3 target = Vector3.Cross(direction * Vector3.up, offset) + new Vector3(0, offset.y, 0);
        offset_start = Vector3.Cross(direction * Vector3.up, offset_start) + new Vector3(0, offset_start.y, 0);

        while (offset != target)
        {
            if (Input.GetKey(KeyCode.DownArrow))
            {
                target *= 1 + zoom_speed;
                if (target.magnitude > zoomMax)
                {
                    target = offset_start * 3;
                }
            }
            else if (target.magnitude > offset_start.magnitude)
            {
                target *= 1 - zoom_speed;
                if (target.magnitude < offset_start.magnitude)
                {
                    target = offset_start;
                }
            }
            // At rotation_speed 2 radians per second, a quarter turn takes about 0.8 seconds; the
            // large magnitude limit lets the length follow zoom at once, and y is pinned to the
            // target's height.
            offset = Vector3.RotateTowards(offset, target, rotation_speed * Time.deltaTime, 10000);
            offset.y = target.y;
            transform.position = offset + player.transform.position;
            transform.LookAt(player.transform);
            Vector3 new_rotation_euler = transform.rotation.eulerAngles;
            transform.rotation = Quaternion.Euler(new Vector3(43f, new_rotation_euler.y, new_rotation_euler.z));
            yield return null;
        }


        // The enum is stepped backwards for direction 1 and forwards for -1, wrapping between XPZP
        // and XPZN; keys are remapped only after it holds the new side.
        if (relative_position == CameraRelativePosition.XPZP && direction == 1)
            relative_position = CameraRelativePosition.XPZN;
        else
        {
            if (relative_position == CameraRelativePosition.XPZN && direction == -1)
                relative_position = CameraRelativePosition.XPZP;
            else
            {
                relative_position -= direction;
            }
        }
        player.GetComponent<KeyController>().UpdateKeys();
        is_rotating = false;
    }
}
