/*
 * Rolls a cube one unit along +x over and over, jumping back to "Begin" once it reaches "End".
 * Each roll is a coroutine that pivots the cube about its bottom leading edge over roll_frames
 * frames. is_moving keeps Update from starting a new roll until the current one finishes. The root
 * object is moved sideways, while the "PlayerSkin" child carries the height change and the
 * rotation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerRoll : MonoBehaviour {
    bool is_moving = false;
    GameObject skin;
    GameObject begin;
    GameObject end;
    float roll_frames = 8;

    // Use this for initialization
    void Start() {
        skin = transform.FindChild("PlayerSkin").gameObject; // gets the playerSkin out the player object.
        begin = GameObject.Find("Begin");
        end = GameObject.Find("End");
    }

    // Update is called once per frame
    void Update() {
        if (!is_moving)
        {
            StartCoroutine(Roll(1, 0));
        }

        // Only x is compared, because rolls here always go in +x.
        if (transform.position.x >= end.transform.position.x)
        {
            transform.position = begin.transform.position;
            ResetRotation();
        }
    }

    void ResetRotation()
    {
        transform.rotation = Quaternion.identity;
        skin.transform.localRotation = Quaternion.identity;
    }

    #region Roll

    /// <summary>
    /// Moves the centre along a quarter circle around the edge: theta falls from 3π/4 by
    /// (π/2)/roll_frames each frame down to π/4. The sideways offset (√2/2)cosθ + 0.5 runs from 0
    /// to 1. The skin height (√2/2)sinθ − 0.5 rises to about 0.207 at θ = π/2 and returns to 0.
    /// With roll_frames at 8, that is a step of π/16 per frame.
    /// </summary>
    IEnumerator Roll(int x, int z)
    {
        int i;
        int dir = 1;
        is_moving = true;
        Vector3 startPos = transform.position;
        skin.transform.localPosition = Vector3.zero;
        ResetRotation();

        float pi = Mathf.PI;
        float currentTheta = 3 * pi / 4;
        for (i = 1; i <= roll_frames; i++)
        {
            currentTheta = 3 * pi / 4 + (i * -(pi / 2) / roll_frames);
            transform.position = startPos
                + new Vector3(x * (0.5f * Mathf.Sqrt(2) * Mathf.Cos(currentTheta) + 0.5f), // x value
                    0, // y value
                     z * (0.5f * Mathf.Sqrt(2) * Mathf.Cos(currentTheta) + 0.5f)); // z value

            transform.rotation = Quaternion.identity;
            skin.transform.localPosition = new Vector3(0,
                 dir * (0.5f * Mathf.Sqrt(2) * Mathf.Sin(currentTheta) - 0.5f),
                 0);
            // Rotate adds to the skin's rotation each frame, so 8 steps of 90/8 = 11.25 degrees
            // add up to a quarter turn. The −x sign turns a +x roll forward about z.
            skin.transform.Rotate(dir * z * 90 / roll_frames, 0, dir * -x * 90 / roll_frames);
            yield return null;
        }
        // The cube snaps to the exact whole-unit end, and the skin offset and rotation are
        // cleared, so drift from the per-frame maths does not build up across rolls.
        transform.position = startPos + new Vector3(x, 0, z);
        skin.transform.localPosition = Vector3.zero;
        ResetRotation();

        // One extra frame passes before is_moving clears, so the next roll starts at least a frame
        // later.
        yield return null;

        is_moving = false;
    }

    #endregion
}
