/*
 * Moves the sphere player by setting its Rigidbody velocity instead of stepping on a grid. Update
 * handles the J+C sound, the god-mode toggle and free moves, gravity inversion and shape change,
 * and otherwise calls NewTryRolling. That method adds velocityAcceleration per held key each
 * frame, caps speed at velocityMaxMagnitude (doubled with Shift) and damps horizontal speed by
 * velocityBrake when no key is held.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;

public class PlayerSphereController : PlayerControllerBase {

    /// <summary>
    /// Inspector ranges for the velocity added per frame per key, the speed cap, and the fraction
    /// of horizontal speed kept each braking frame.
    /// </summary>
    [SerializeField]
    [Range(0f, 2f)]
    float velocityAcceleration = 1f;
    [SerializeField]
    [Range(0f, 10f)]
    float velocityMaxMagnitude = 7f;
    [SerializeField]
    [Range(0.25f, 1f)]
    float velocityBrake = 0.8f;

    public bool can_move = true;
    bool can_jc = true;
    bool water;
    GameObject levelRules;
    Scene currentScene;
    LevelRulesController rulesController;
    GravityController gravityController;
    AudioController audioController;
    BlinkAbility blink;
    PlayerShapeController shapeController;

    Rigidbody rb;

    void Awake() {
        is_being_teleported = false;
        levelRules = GameObject.FindWithTag("LevelRules");
        currentScene = SceneManager.GetActiveScene();
        rulesController = levelRules.GetComponent<LevelRulesController>();
        gravityController = levelRules.GetComponent<GravityController>();
        audioController = GameObject.Find("AudioController").GetComponent<AudioController>();
        blink = GetComponent<BlinkAbility>();
        shapeController = levelRules.GetComponent<PlayerShapeController>();
        rb = GetComponent<Rigidbody>();
        RoundPosition();
        ResetRotation();
    }

    // Update is called once per frame
    void Update () {
        UpdateVariables();
        if (can_jc && Input.GetKey(KeyCode.J) && Input.GetKey(KeyCode.C)) {
            can_jc = false;
            audioController.PlayJC();
        }
        bool Sprint = Input.GetKey(KeyCode.LeftShift);

        // Keys are read independently, so unlike the cube, two held keys combine into a diagonal
        // and opposite keys cancel.
        bool XN = Input.GetKey(moveXN);
        bool XP = Input.GetKey(moveXP);
        bool ZN = Input.GetKey(moveZN);
        bool ZP = Input.GetKey(moveZP);

        if (god_mode) {
            transform.rotation = Quaternion.identity;
            TryGodMoving(XN, XP, ZN, ZP, Sprint);
        } else {
            // Gravity flip, shape change and rolling are exclusive; rolling runs only on frames
            // without either key press.
            if (Input.GetKeyDown(KeyCode.F) && gravityController.playerCanChangeGravity) {
                gravityController.InvertGravity(true);
            } else if (Input.GetKeyDown(changeShape) && rulesController.playerCanChangeShape) {
                shapeController.ChangeShape();
            } else {
                // The sprint factor of 2 doubles both the acceleration and the speed cap.
                int sprintSpeed = Sprint ? 2 : 1;
                NewTryRolling(XN, XP, ZN, ZP, sprintSpeed);
            }
        }
    }

    void RoundPosition() {
        Vector3 localPos = transform.localPosition;
        // Only x and z are rounded; y takes the world height.
        transform.localPosition = new Vector3(Mathf.RoundToInt(localPos.x), transform.position.y, Mathf.RoundToInt(localPos.z));
    }

    void ResetRotation() {
        if (gravityController.gravityType == GravityController.GravityType.Normal) {
            transform.rotation = Quaternion.identity;
        } else if(gravityController.gravityType == GravityController.GravityType.Inverted) {
            // A 180° turn about X for inverted gravity.
            transform.rotation = new Quaternion(1, 0, 0, 0);
        }
    }

    void UpdateVariables() {
        // Only teleporting clears can_move here.
        can_move = !is_being_teleported;
        if (Input.GetKeyDown(KeyCode.G)) {
            RoundPosition();
            ResetRotation();
            god_mode = !god_mode;
            // God mode turns off gravity, makes the collider a trigger so the ball passes through
            // geometry, and stops it.
            this.GetComponent<Rigidbody>().useGravity = !god_mode;
            this.GetComponent<Collider>().isTrigger = god_mode;
            this.GetComponent<Rigidbody>().velocity = Vector3.zero;
        }
    }

    void OldTryRolling(bool XN, bool XP, bool ZN, bool ZP, bool Sprint) {
        int multiplier = Sprint ? 10 : 5;
        bool checkVel = false;
        if (XN) { 
            rb.AddForce(Vector3.left * multiplier);
            checkVel = true;
        }
        if (XP) { 
            rb.AddForce(Vector3.right * multiplier);
            checkVel = true;
        }
        if (ZN) { 
            rb.AddForce(Vector3.back * multiplier);
            checkVel = true;
        }
        if (ZP) { 
            rb.AddForce(Vector3.forward * multiplier);
            checkVel = true;
        }
        if (!checkVel) {
            rb.velocity = new Vector3(velocityBrake * rb.velocity.x, rb.velocity.y, velocityBrake * rb.velocity.z);
        }
    }

    /// <summary>
    /// Velocity changes by whole steps per frame: holding ZP for three frames from rest with
    /// acceleration 1 gives a forward speed of 3.
    /// </summary>
    void NewTryRolling(bool XN, bool XP, bool ZN, bool ZP, int sprint) {
        bool checkVel = false;
        if (XN) { 
            rb.velocity += Vector3.left * velocityAcceleration * sprint;
            checkVel = true;
        }
        if (XP) { 
            rb.velocity += Vector3.right * velocityAcceleration * sprint;
            checkVel = true;
        }
        if (ZN) { 
            rb.velocity += Vector3.back * velocityAcceleration * sprint;
            checkVel = true;
        }
        if (ZP) { 
            rb.velocity += Vector3.forward * velocityAcceleration * sprint;
            checkVel = true;
        }
        // With no key held, x and z shrink by velocityBrake each frame (at 0.8: 5, 4, 3.2), while
        // y is kept so falls are untouched.
        if (!checkVel) {
            rb.velocity = new Vector3(velocityBrake * rb.velocity.x, rb.velocity.y, velocityBrake * rb.velocity.z);
        } else {
            // The cap applies to the full vector, vertical included: with Shift and a cap of 7 the
            // limit is 14, so (10, 0, 12), of length 15.6, is scaled to length 14 in the same
            // direction.
            if (rb.velocity.magnitude > velocityMaxMagnitude * sprint) {
                rb.velocity = Vector3.Normalize(rb.velocity) * velocityMaxMagnitude * sprint;
            }
        }
    }

    /// <summary>
    /// Moves one whole unit per frame per held key; unlike normal movement, several keys add
    /// together.
    /// </summary>
    void TryGodMoving(bool XN, bool XP, bool ZN, bool ZP, bool Sprint) {
        if (XN) {
            GodMove(-1, 0, 0);
        }
        if (XP) {
            GodMove(1, 0, 0);
        }
        if (ZN) {
            GodMove(0, 0, -1);
        }
        if (ZP) {
            GodMove(0, 0, 1);
        }
        if (Input.GetKey(KeyCode.Space)) {
            GodMove(0, 1, 0);
        }
        if (Sprint) {
            GodMove(0, -1, 0);
        }
    }

    void GodMove(int x, int y, int z) {
        transform.position += new Vector3(x, y, z);
    }

    void OnTriggerEnter(Collider other) {
        if (other.CompareTag("Water")) {
            water = true;
        }
    }
    /// <summary>
    /// Stay sets the flag again each physics step, so leaving one of two overlapping water volumes
    /// is corrected while still inside the other.
    /// </summary>
    void OnTriggerStay(Collider other) {
        if (other.CompareTag("Water")) {
            water = true;
        }
    }
    void OnTriggerExit(Collider other) {
        if (other.CompareTag("Water")) {
            water = false;
        }
    }
}
