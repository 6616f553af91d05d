/*
 * Plays a scripted tutorial demonstration by moving this object the way the player moves. Setting
 * LaunchHologramTest starts Launch once, which yields each step in turn: four rolls toward
 * negative Z, a climb up a wall, then blinks of three units toward negative Z and negative X. Roll
 * and Climb animate one unit of travel frame by frame and end by snapping to the exact target. The
 * variants taking a floor or wall add that object's movement since the step began.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class HologramTutoController : MonoBehaviour
{
    public bool LaunchHologramTest;

    public GameObject hologramOriginal;
    public GameObject lineOriginal;
    public GameObject floor;
    public GameObject wall;
    private GameObject levelRules;
    private GravityController gravityController;

    private BlinkAbility blink;

    /// <summary>
    /// A roll lasts roll_frames * 2 frames, 24 by default, or roll_sprint_frames * 2 when
    /// sprinting.
    /// </summary>
    public int roll_frames = 12;
    public int roll_sprint_frames = 6;


    // Start is called before the first frame update
    void Start()
    {
        levelRules = GameObject.FindWithTag("LevelRules");
        gravityController = levelRules.GetComponent<GravityController>();
        blink = GetComponent<BlinkAbility>();
    }

    // Update is called once per frame
    void Update()
    {
        if (LaunchHologramTest)
        {
            // The flag is cleared first so each setting starts the sequence once.
            LaunchHologramTest = false;
            StartCoroutine(Launch());
        }
    }

    IEnumerator Launch()
    {
        yield return Roll(0, -1, 1, false, floor);
        yield return Roll(0, -1, 1, false, floor);
        yield return Roll(0, -1, 1, false, floor);
        yield return Roll(0, -1, 1, false, floor);
        // Climbs one unit up and one unit toward negative Z, tilting about the X axis.
        yield return Climb(0, -1, -1, 0, 1, wall);
        yield return Blink("zn", 3);
        yield return Blink("xn", 3);

        yield return null;
    }

    IEnumerator Roll(int x, int z, int g, bool sprint, GameObject floor)
    {
        Vector3 startPos = transform.position;
        Vector3 startFloorPos = floor.transform.position;
        Vector3 deltaFloorPos = Vector3.zero;
        transform.localPosition = Vector3.zero;

        float pi = Mathf.PI;
        float currentTheta = (3f * pi) / 4f;

        int i = 0;
        float limit = roll_frames * 2;
        if (sprint)
        {
            limit = roll_sprint_frames * 2;
        }

        // Over limit frames theta falls by π/2, from 3π/4 to π/4, while 90 degrees of rotation are
        // spread evenly; with limit 24 that is 3.75 degrees per frame.
        float incrementor1 = -(pi / 2f) / limit;
        float incrementor2 = 90f / limit;

        while (i < limit)
        {
            i++;
            currentTheta = (3f * pi) / 4f + i * incrementor1;
            deltaFloorPos = floor.transform.position - startFloorPos;

            // The centre follows a circle of radius √2/2 around a point half a unit ahead and half
            // a unit below the start: the horizontal offset goes from 0 to 1, the height rises to
            // about 0.207 at θ = π/2 and returns to 0, and g = -1 flips the arc downward.
            Vector3 newPos = new Vector3
            (
                x * (((0.5f * Mathf.Sqrt(2f)) * Mathf.Cos(currentTheta)) + 0.5f),
                g * (((0.5f * Mathf.Sqrt(2f)) * Mathf.Sin(currentTheta)) - 0.5f),
                z * (((0.5f * Mathf.Sqrt(2f)) * Mathf.Cos(currentTheta)) + 0.5f)
            );
            transform.position = startPos + deltaFloorPos + newPos;
            // X rotation follows z and Z rotation follows -x, each scaled by g, so the tilt
            // matches the travel direction and reverses under inverted gravity.
            transform.Rotate(g * z * incrementor2, 0, g * (-x) * incrementor2);
            yield return null;
        }
        deltaFloorPos = floor.transform.position - startFloorPos;
        // Snapping to the whole-unit offset removes drift left by the per-frame float steps.
        transform.position = startPos + deltaFloorPos + new Vector3(x, 0, z);
    }

    IEnumerator Roll(int x, int z, int g, bool sprint)
    {
        Vector3 startPos = transform.position;
        transform.localPosition = Vector3.zero;

        float pi = Mathf.PI;
        float currentTheta = (3f * pi) / 4f;

        int i = 0;
        float limit = roll_frames * 2;
        if (sprint)
        {
            limit = roll_sprint_frames * 2;
        }

        float incrementor1 = -(pi / 2f) / limit;
        float incrementor2 = 90f / limit;

        while (i < limit)
        {
            i++;
            currentTheta = (3f * pi) / 4f + i * incrementor1;

            Vector3 newPos = new Vector3
            (
                x * (((0.5f * Mathf.Sqrt(2f)) * Mathf.Cos(currentTheta)) + 0.5f),
                g * (((0.5f * Mathf.Sqrt(2f)) * Mathf.Sin(currentTheta)) - 0.5f),
                z * (((0.5f * Mathf.Sqrt(2f)) * Mathf.Cos(currentTheta)) + 0.5f)
            );
            transform.position = startPos + newPos;
            transform.Rotate(g * z * incrementor2, 0, g * (-x) * incrementor2);
            yield return null;
        }
        transform.position = startPos + new Vector3(x, 0, z);
    }

    IEnumerator Climb(int axisPosX, int axisPosZ, int axisRotX, int axisRotZ, int g, GameObject wall)
    {
        Vector3 start = transform.position;
        Vector3 startWallPos = wall.transform.position;
        Vector3 deltaWallPos = Vector3.zero;

        float[] listValuesXZ = new float[] { 0f, -0.057f, -0.113f, -0.149f, -0.185f, -0.196f, -0.207f, -0.196f, -0.185f, -0.149f, -0.113f, -0.057f, 0f, 0.072f, 0.145f, 0.23f, 0.316f, 0.408f, 0.5f, 0.591f, 0.682f, 0.769f, 0.856f, 0.928f, 1f };
        float[] listValuesY = new float[] { 0f, 0.072f, 0.145f, 0.23f, 0.316f, 0.408f, 0.5f, 0.591f, 0.682f, 0.769f, 0.856f, 0.928f, 1f, 1.057f, 1.113f, 1.149f, 1.185f, 1.196f, 1.207f, 1.196f, 1.185f, 1.149f, 1.113f, 1.057f, 1f };

        bool keep_climbing = true;

        // i is raised before use, so table indices 2 to 24 are shown, each held for two frames.
        // The tilt at index i is 7.5·i degrees, 90 at index 12; at the last index the rotation
        // resets to identity and the object lands exactly one unit along the position axes and g
        // units up.
        int i = 1;
        while (keep_climbing)
        {
            i++;
            // Adding the wall's movement since the climb began keeps the climber attached to a
            // moving wall.
            deltaWallPos = wall.transform.position - startWallPos;
            transform.position = start + deltaWallPos + new Vector3(listValuesXZ[i] * axisPosX, g * listValuesY[i], listValuesXZ[i] * axisPosZ);
            transform.localRotation = Quaternion.Euler(g * 7.5f * i * axisRotX, 0, g * 7.5f * i * axisRotZ);
            if (i == listValuesXZ.Length - 1)
            {
                transform.localRotation = Quaternion.identity;
                transform.position = start + deltaWallPos + new Vector3(axisPosX, g, axisPosZ);
                keep_climbing = false;

            }
            yield return null;
            yield return null;
        }
    }

    IEnumerator Climb(int axisPosX, int axisPosZ, int axisRotX, int axisRotZ, int g)
    {
        Vector3 start = transform.position;

        float[] listValuesXZ = new float[] { 0f, -0.057f, -0.113f, -0.149f, -0.185f, -0.196f, -0.207f, -0.196f, -0.185f, -0.149f, -0.113f, -0.057f, 0f, 0.072f, 0.145f, 0.23f, 0.316f, 0.408f, 0.5f, 0.591f, 0.682f, 0.769f, 0.856f, 0.928f, 1f };
        float[] listValuesY = new float[] { 0f, 0.072f, 0.145f, 0.23f, 0.316f, 0.408f, 0.5f, 0.591f, 0.682f, 0.769f, 0.856f, 0.928f, 1f, 1.057f, 1.113f, 1.149f, 1.185f, 1.196f, 1.207f, 1.196f, 1.185f, 1.149f, 1.113f, 1.057f, 1f };

        bool keep_climbing = true;

        int i = 1;
        while (keep_climbing)
        {
            i++;
            transform.position = start + new Vector3(listValuesXZ[i] * axisPosX, g * listValuesY[i], listValuesXZ[i] * axisPosZ);
            transform.localRotation = Quaternion.Euler(g * 7.5f * i * axisRotX, 0, g * 7.5f * i * axisRotZ);
            if (i == listValuesXZ.Length - 1)
            {
                transform.localRotation = Quaternion.identity;
                transform.position = start + new Vector3(axisPosX, g, axisPosZ);
                keep_climbing = false;

            }
            yield return null;
            yield return null;
        }
    }

    IEnumerator Blink(string axis, int distance)
    {
        GameObject hologram = Instantiate(hologramOriginal, transform);
        GameObject line = Instantiate(lineOriginal, transform);
        hologram.transform.localPosition = Vector3.zero;
        LineRenderer lr = line.GetComponent<LineRenderer>();
        Vector3 direction = Vector3.zero;

        // An axis string matching no case leaves direction zero, so the hologram appears in place
        // and the blink does not move the object.
        switch (axis)
        {
            case "xn": direction = Vector3.left; break;

            case "xp": direction = Vector3.right; break;

            case "zn": direction = Vector3.back; break;

            case "zp": direction = Vector3.forward; break;

            case "yp": direction = Vector3.up; break;
        }

        hologram.transform.position = transform.position + distance * direction;
        // The line runs from the current position to the hologram and shows the jump for one
        // second before the move.
        lr.SetPositions(new Vector3[] { transform.position, hologram.transform.position });
        yield return new WaitForSeconds(1f);
        transform.position = hologram.transform.position;

        Destroy(hologram);
        Destroy(line);
        // This wait delays the next step by one more second after the jump.
        yield return new WaitForSeconds(1f);
    }
}
