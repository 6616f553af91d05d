/*
 * Lets the player choose a blink destination one step away and then teleport there. Blink is a
 * coroutine that spawns a hologram marker and a line. Each frame, an axis key moves the marker to
 * the spot GetSelectionPosition picks, or back onto the player if that spot lies inside a
 * collider. Pressing LeftControl moves this object to the marker and removes both helpers. Start
 * must run first, because it sets the Rigidbody and PlayerController that the coroutine and sweep
 * rely on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BlinkAbility : MonoBehaviour
{

    public bool is_blinking;

    public float distance = 3f;
    public GameObject hologramOriginal, lineOriginal;

    private GameObject playerCore;
    private PlayerController playerCtrl;
    private Rigidbody rb;

    // Use this for initialization
    void Start()
    {
        playerCore = transform.FindChild("PlayerCore").gameObject;
        playerCtrl = GetComponent<PlayerController>();
        rb = playerCore.GetComponent<Rigidbody>();
    }

    public IEnumerator Blink()
    {
        is_blinking = true;

        // Both helpers are parented to this object, so until a key is pressed the hologram sits on
        // the player and confirming leaves the player where it was.
        GameObject hologram = Instantiate(hologramOriginal, transform);
        GameObject line = Instantiate(lineOriginal, transform);

        hologram.transform.localPosition = Vector3.zero;
        LineRenderer lr = line.GetComponent<LineRenderer>();
        lr.SetPosition(0, transform.position);

        do
        {
            if (Input.GetKeyDown(playerCtrl.moveXN))
            {
                // Targets are measured from the player, not the hologram, so repeated presses
                // never add up: with distance 3 at (0,0,0), pressing left once or twice both give
                // (-3,0,0).
                hologram.transform.position = GetSelectionPosition(Vector3.left);
            }
            if (Input.GetKeyDown(playerCtrl.moveXP))
            {
                hologram.transform.position = GetSelectionPosition(Vector3.right);
            }
            if (Input.GetKeyDown(playerCtrl.moveZN))
            {
                hologram.transform.position = GetSelectionPosition(Vector3.back);
            }
            if (Input.GetKeyDown(playerCtrl.moveZP))
            {
                hologram.transform.position = GetSelectionPosition(Vector3.forward);
            }
            if (Input.GetKeyDown(KeyCode.Space))
            {
                hologram.transform.position = GetSelectionPosition(Vector3.up);
            }
            lr.SetPositions(new Vector3[] { transform.position, hologram.transform.position });

            // Waiting one frame lets GetKeyDown see new input; without it the loop would spin
            // forever inside a single frame.
            yield return null;
        } while (!Input.GetKeyDown(KeyCode.LeftControl));
        transform.position = hologram.transform.position;
        Destroy(hologram);
        Destroy(line);

        // is_blinking stays true for one more frame after the move.
        yield return null;
        is_blinking = false;
    }

    Vector3 GetSelectionPosition(Vector3 direction)
    {
        var hits = rb.SweepTestAll(direction, distance, QueryTriggerInteraction.Ignore);
        var position = transform.position;
        // The blocked check uses whole-unit coordinates: at (1.4,0,2.6) with distance 3 moving
        // right, the point tested is (4,0,3) but the returned spot is (4.4,0,2.6).
        var roundPosition = new Vector3(Mathf.RoundToInt(position.x), Mathf.RoundToInt(position.y), Mathf.RoundToInt(position.z));
        bool is_free = true;

        for (int i = 0; i < hits.Length && is_free; i++)
        {
            var gm = hits[i].transform.gameObject;

            // A hit only blocks when its bounds contain the target point, so walls merely crossed
            // on the way do not, and the loop stops at the first such hit.
            if (gm.GetComponent<Collider>().bounds.Contains(roundPosition + (distance * direction)))
            {
                is_free = false;
            }
        }

        if (is_free)
        {
            return transform.position + (distance * direction);
        }
        else
        {
            return transform.position;
        }
    }
}
