/*
 * Drives a grid-rolling cube over Unity's legacy NetworkView. The owning instance reads input and
 * rolls, climbs or free-flies one unit at a time. Other instances only move toward positions
 * received in OnSerializeNetworkView. Rolls and climbs run as coroutines that set is_moving or
 * is_climbing, and UpdateVariables folds these into can_move so a new move waits for the last one
 * to end. Rotation always resets to identity and no gravity factor is applied, and R reloads the
 * scene only for the local process.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ServerScript : MonoBehaviour {

    // Network variables
    private float lastSynchronizationTime = 0f;
    /// <summary>
    /// The time between the last two received updates, used as the length of each interpolation.
    /// </summary>
    private float syncDelay = 0f;
    /// <summary>
    /// Time elapsed since the last received update, reset to zero on each receive.
    /// </summary>
    private float syncTime = 0f;

    /// <summary>
    /// The interpolation runs from where the copy stood when a packet arrived to the position in
    /// that packet.
    /// </summary>
    private Vector3 syncStartPosition = Vector3.zero;
    private Vector3 syncEndPosition = Vector3.zero;


    public bool is_moving, is_climbing, is_being_teleported, god_mode;
    public bool can_move = true;
    /// <summary>
    /// Default bindings for the four grid directions.
    /// </summary>
    public KeyCode moveXN = KeyCode.Z, moveZN = KeyCode.Q, moveXP = KeyCode.S, moveZP = KeyCode.D;

    bool can_jc = true;
    float roll_frames = 12f, roll_sprint_frames = 6f, climb_frames = 24f;
    GameObject skin;
    Scene currentScene;

    DetectorController detectorController;
    AudioController audioController;

    int CurrentGrav = 1;

    void Awake() {
        is_being_teleported = false;

        // This cube's own skin, found under this object.
        skin = transform.FindChild("PlayerSkin").gameObject;
        currentScene = SceneManager.GetActiveScene();


        detectorController = GetComponentInChildren<DetectorController>();
        // The AudioController is looked up on this same object.
        audioController = GetComponent<AudioController>();

        RoundPosition();
        ResetRotation();
    }


    private void SyncedMovement()
    {
        // t = syncTime / syncDelay. With updates 0.1 s apart, 0.05 s after a packet the copy is
        // halfway. Lerp clamps t at 1, so the copy holds at the target until the next packet
        // arrives.
        syncTime += Time.deltaTime;
        transform.position = Vector3.Lerp(syncStartPosition, syncEndPosition, syncTime / syncDelay);
    }

    void Update() {
        // Copies owned by another peer skip input and only interpolate.
        if (!GetComponent<NetworkView>().isMine) {
            SyncedMovement();
            return;
        }
        // Reloads the scene on this machine only.
        if (Input.GetKeyDown(KeyCode.R)) {
            SceneManager.LoadScene(currentScene.name, LoadSceneMode.Single);
        }



        UpdateVariables();

        if (can_jc && Input.GetKey(KeyCode.J) && Input.GetKey(KeyCode.C)) {
            can_jc = false;
            audioController.PlayJC();
        }


        bool Sprint = Input.GetKey(KeyCode.LeftShift);
        // A direction counts only when its key is the only one of the four held, so diagonals
        // never move.
        bool XN = Input.GetKey(moveXN) && !Input.GetKey(moveZN) && !Input.GetKey(moveZP) && !Input.GetKey(moveXP);
        bool XP = Input.GetKey(moveXP) && !Input.GetKey(moveZN) && !Input.GetKey(moveXN) && !Input.GetKey(moveZP);
        bool ZN = Input.GetKey(moveZN) && !Input.GetKey(moveZP) && !Input.GetKey(moveXN) && !Input.GetKey(moveXP);
        bool ZP = Input.GetKey(moveZP) && !Input.GetKey(moveZN) && !Input.GetKey(moveXN) && !Input.GetKey(moveXP);


        if (god_mode)
        {
            transform.rotation = Quaternion.identity;
            TryGodMoving(XN, XP, ZN, ZP, Sprint);
        }
        else
        {
            if ((!is_climbing) && (!is_moving))
            {
                ResetRotation();

                if (!detectorController.is_falling)
                {
                    RoundPosition();
                }
            }

            // There is no gravity key here, so movement depends only on can_move.
            if (can_move)
            {
                TryRollingClimbing(XN, XP, ZN, ZP, Sprint);
            }


        }
    }

    void RoundPosition() {
        Vector3 localPos = transform.localPosition;
        // Rounds x and z to integers and keeps y; unlike the multiplayer controller, the skin's
        // position isn't reset here.
        transform.localPosition = new Vector3(Mathf.RoundToInt(localPos.x), transform.position.y, Mathf.RoundToInt(localPos.z));
    }

    void ResetRotation() {
        transform.rotation = Quaternion.identity;
        skin.transform.localRotation = Quaternion.identity;
    }


    void UpdateVariables(bool readGodKey = true) {
        can_move = (!detectorController.is_falling) && (!is_moving) && (!is_climbing) && (!is_being_teleported);

        if (readGodKey && Input.GetKeyDown(KeyCode.G))
        {
            RoundPosition();
            ResetRotation();
            god_mode = !god_mode;
            GetComponent<Rigidbody>().useGravity = !god_mode;
        }
    }

    /// <summary>
    /// Rolls into a free neighbouring cell; otherwise it climbs if that side is climbable and both
    /// the opposite side and the cell above are free.
    /// </summary>
    void TryRollingClimbing(bool XN, bool XP, bool ZN, bool ZP, bool Sprint)
    {
        if (XN)
        {
            if (detectorController.freeXN)
            {
                StartCoroutine(Move(-1, 0, Sprint));
            }
            else if (detectorController.canClimbXN && detectorController.freeXP && detectorController.freeYP)
            {
                StartCoroutine(Climb(moveXN, -1, 0, 0, 1));
            }
        }
        else if (XP)
        {
            if (detectorController.freeXP)
            {
                StartCoroutine(Move(1, 0, Sprint));
            }
            else if (detectorController.canClimbXP && detectorController.freeXN && detectorController.freeYP)
            {
                StartCoroutine(Climb(moveXP, 1, 0, 0, -1));
            }
        }
        else if (ZN)
        {
            if (detectorController.freeZN)
            {
                StartCoroutine(Move(0, -1, Sprint));
            }
            else if (detectorController.canClimbZN && detectorController.freeZP && detectorController.freeYP)
            {
                StartCoroutine(Climb(moveZN, 0, -1, -1, 0));
            }
        }
        else if (ZP)
        {
            if (detectorController.freeZP)
            {
                StartCoroutine(Move(0, 1, Sprint));
            }
            else if (detectorController.canClimbZP && detectorController.freeZN && detectorController.freeYP)
            {
                StartCoroutine(Climb(moveZP, 0, 1, 1, 0));
            }
        }
    }

    /// <summary>
    /// Each held key moves the cube a whole unit every frame. Space rises and Shift sinks.
    /// </summary>
    void TryGodMoving(bool XN, bool XP, bool ZN, bool ZP, bool Sprint) {
        if (XN)
        {
            GodMove(-1, 0, 0);
        }
        if (XP)
        {
            GodMove(1, 0, 0);
        }
        if (ZN)
        {
            GodMove(0, 0, -1);
        }
        if (ZP)
        {
            GodMove(0, 0, 1);
        }

        if (Input.GetKey(KeyCode.Space))
        {
            GodMove(0, 1, 0);
        }
        if (Sprint)
        {
            GodMove(0, -1, 0);
        }
    }

    /// <summary>
    /// Yields count frames, one per loop; a count of zero or less finishes at once.
    /// </summary>
    IEnumerator WaitForFrames(int count)
    {
        while (count > 0)
        {
            yield return null;
            count--;
        }
    }

    void GodMove(int x, int y, int z)
    {
        transform.position += new Vector3(x, y, z);
    }
    IEnumerator Move(int x, int z, bool sprint)
    {
        is_moving = true;
        GetComponent<Rigidbody>().useGravity = false;


        Vector3 startPos = transform.position;
        skin.transform.localPosition = Vector3.zero;
        skin.transform.localRotation = Quaternion.identity;

        float pi = Mathf.PI;
        // Theta sweeps from 3π/4 to π/4, a quarter turn around the bottom edge.
        float currentTheta = 3f * pi / 4f;


        int limit = (int)roll_frames;
        if (sprint)
            limit = (int)roll_sprint_frames;
        float incrementor1 = -(pi / 2f) / limit;
        float incrementor2 = 90f / limit;

        // i runs 1..limit, so the last frame reaches θ = π/4 and a full 90 degree tip.
        for (int i = 1; i <= limit; i++)
        {
            currentTheta = 3f * pi / 4f + i * incrementor1;
            // The x·(√2/2·cos θ + 0.5) term goes from 0 to 1, one cell in total.
            transform.position = startPos + new Vector3(x * ((0.5f * Mathf.Sqrt(2f)) * Mathf.Cos(currentTheta) + 0.5f), 0f, z * ((0.5f * Mathf.Sqrt(2f)) * Mathf.Cos(currentTheta) + 0.5f));
            transform.rotation = Quaternion.identity;
            // The skin rises from 0 to about 0.207 mid-roll and back to 0. There is no gravity
            // factor, so the lift is always upward.
            skin.transform.localPosition = new Vector3(0f, (0.5f * Mathf.Sqrt(2f)) * Mathf.Sin(currentTheta) - 0.5f, 0f);
            skin.transform.Rotate(z * incrementor2, 0f, -x * incrementor2);
            yield return null;
        }
        // Lands on the exact target cell to cancel floating-point drift.
        transform.position = startPos + new Vector3(x, 0f, z);

        skin.transform.localPosition = Vector3.zero;
        skin.transform.localRotation = Quaternion.identity;

        // Keeps is_moving set for one more frame.
        yield return null;

        is_moving = false;
        GetComponent<Rigidbody>().useGravity = !god_mode;

        // Refreshes state so a fall after the roll skips the landing sound. Update has already read
        // this frame's G, so the key is not read again.
        UpdateVariables(false);
        if (!detectorController.is_falling) {
            audioController.PlayRollSound();
        }
    }

    IEnumerator Climb(KeyCode key, int axisPosX, int axisPosZ, int axisRotX, int axisRotZ)
    {
        is_climbing = true;
        GetComponent<Rigidbody>().useGravity = false;
        Vector3 start = transform.position;

        float[] listValuesXZ = { 0f, -0.057f, -0.113f, -0.149f, -0.185f, -0.196f, -0.207f, -0.196f, -0.185f, -0.149f, -0.113f, -0.057f, 0f,
        0.072f, 0.145f, 0.23f, 0.316f, 0.408f, 0.5f, 0.591f, 0.682f, 0.769f, 0.856f, 0.928f, 1f };

        float[] listValuesY = { 0f, 0.072f, 0.145f, 0.23f, 0.316f, 0.408f, 0.5f, 0.591f, 0.682f, 0.769f, 0.856f, 0.928f, 1f,
        1.057f, 1.113f, 1.149f, 1.185f, 1.196f, 1.207f, 1.196f, 1.185f, 1.149f, 1.113f, 1.057f, 1f };

        bool keep_climbing = true;
        // i starts at 1, so an early release returns to index 0 and ends the climb at the start.
        int i = 1;
        while (keep_climbing)
        {
            // Each frame steps i forward while the key is held or back when released, and then
            // applies the table entry and a skin turn of 7.5·i degrees.
            if (Input.GetKey(key)) {
                i++;
                skin.transform.localRotation = Quaternion.Euler(7.5f * i * axisRotX, 0f, 7.5f * i * axisRotZ);
                transform.position = start + new Vector3(listValuesXZ[i] * axisPosX, listValuesY[i], listValuesXZ[i] * axisPosZ);
                transform.rotation = Quaternion.identity;
            }
            else {
                i--;
                skin.transform.localRotation = Quaternion.Euler(7.5f * i * axisRotX, 0f, 7.5f * i * axisRotZ);
                transform.position = start + new Vector3(listValuesXZ[i] * axisPosX, listValuesY[i], listValuesXZ[i] * axisPosZ);
                transform.rotation = Quaternion.identity;
            }

            // Index 0 restores the start, and index 24 places the cube one cell over and one up,
            // with the rotation cleared.
            if (i == 0) {
                skin.transform.localRotation = Quaternion.identity;
                transform.rotation = Quaternion.identity;
                transform.position = start;
                keep_climbing = false;
            } else if (i == listValuesXZ.Length-1)
            {
                skin.transform.localRotation = Quaternion.identity;
                transform.rotation = Quaternion.identity;
                transform.position = start + new Vector3(axisPosX, 1f, axisPosZ);
                keep_climbing = false;
            }


            yield return null;
        }

        audioController.PlayRollSound();
        GetComponent<Rigidbody>().useGravity = !god_mode;
        // Stays flagged as climbing a little longer after landing, delaying the next move.
        yield return new WaitForSeconds(0.05f);
        is_climbing = false;
    }

    /// <summary>
    /// The writer sends position and then rotation, so the reader must read them in the same order.
    /// The received position becomes the next interpolation target.
    /// </summary>
    void OnSerializeNetworkView(BitStream stream, NetworkMessageInfo info) {
        Quaternion syncRotation = new Quaternion(0f, 0f, 0f, 0f);
        Vector3 syncPosition = Vector3.zero;
        if (stream.isWriting)
        {
            syncRotation = transform.rotation;
            syncPosition = transform.position;
            stream.Serialize(ref syncPosition);
            stream.Serialize(ref syncRotation);
        }
        else
        {
            stream.Serialize(ref syncPosition);
            stream.Serialize(ref syncRotation);

            syncTime = 0f;
            // Measures the time since the previous packet, so the copy spreads each move over the
            // real interval between updates.
            syncDelay = Time.time - lastSynchronizationTime;
            lastSynchronizationTime = Time.time;
            // Starts from where the copy stands now, so motion continues without a jump when a
            // packet arrives mid-interpolation.
            syncStartPosition = transform.position;
            syncEndPosition = syncPosition;

        }
    }
}
