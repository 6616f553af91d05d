/*
 * Moves the cube player one grid cell at a time. Update reads the direction keys, then picks
 * god-mode free movement, a gravity flip, a blink, a shape change, or a roll or climb chosen from
 * DetectorController's free and climb flags. Roll and Climb are coroutines that animate over
 * several frames and set is_moving or is_climbing, which UpdateVariables folds into can_move so no
 * new action starts mid-animation. Both follow the floor or wall they started on.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class PlayerController : PlayerControllerBase {
    public bool is_moving;
    public bool is_climbing;
    public bool can_move = true;
    /// <summary>
    /// Lets the J+C sound play only once per instance.
    /// </summary>
    bool can_jc = true;
    bool water;
    GameObject skin;
    GameObject levelRules;
    Scene currentScene;
    LevelRulesController rulesController;
    DetectorController detectorController;
    GravityController gravityController;
    AudioController audioController;
    BlinkAbility blink;
    PlayerShapeController shapeController;
    /// <summary>
    /// Frame counts for a roll, one step per frame, so a sprint value of 6 finishes twice as fast
    /// as 12.
    /// </summary>
    public float roll_frames = 12f;
    public float roll_sprint_frames = 6f;
    public float climb_frames = 24f;

    void Awake() {
        is_being_teleported = false;
        skin = transform.FindChild("PlayerSkin").gameObject;
        levelRules = GameObject.FindWithTag("LevelRules");
        currentScene = SceneManager.GetActiveScene();
        rulesController = levelRules.GetComponent<LevelRulesController>();
        detectorController = GetComponentInChildren<DetectorController>();
        gravityController = levelRules.GetComponent<GravityController>();
        audioController = GameObject.Find("AudioController").GetComponent<AudioController>();
        blink = GetComponent<BlinkAbility>();
        shapeController = levelRules.GetComponent<PlayerShapeController>();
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
        // A direction counts only when its key is the only one of the four held, so two keys at
        // once give no move.
        bool XN = Input.GetKey(moveXN) && !Input.GetKey(moveZN) && !Input.GetKey(moveZP) && !Input.GetKey(moveXP);
        bool XP = Input.GetKey(moveXP) && !Input.GetKey(moveZN) && !Input.GetKey(moveXN) && !Input.GetKey(moveZP);
        bool ZN = Input.GetKey(moveZN) && !Input.GetKey(moveZP) && !Input.GetKey(moveXN) && !Input.GetKey(moveXP);
        bool ZP = Input.GetKey(moveZP) && !Input.GetKey(moveZN) && !Input.GetKey(moveXN) && !Input.GetKey(moveXP);
        if (god_mode) {
            transform.rotation = Quaternion.identity;
            TryGodMoving(XN, XP, ZN, ZP, Sprint);
        } else {
            // Snapping to the grid happens only while idle, and x and z are left alone while
            // falling.
            if (!is_climbing && !is_moving) {
                ResetRotation();
                if (!detectorController.is_falling) {
                    RoundPosition();
                }
            }
            // Setting is_falling here keeps can_move false from the next frame's UpdateVariables.
            if (Input.GetKeyDown(KeyCode.F) && gravityController.playerCanChangeGravity && !blink.is_blinking) {
                gravityController.InvertGravity(true);
                detectorController.is_falling = true;
            } else if (can_move) {
                if (Input.GetKeyDown(KeyCode.LeftControl) && rulesController.playerCanBlink) {
                    StartCoroutine(blink.Blink());
                } else if (Input.GetKeyDown(changeShape) && rulesController.playerCanChangeShape) {
                    shapeController.ChangeShape();
                } else {
                    TryRollingClimbing(XN, XP, ZN, ZP, Sprint);
                }
            }
        }
    }

    void RoundPosition() {
        Vector3 localPos = transform.localPosition;
        // x and z are rounded to whole local units with Mathf's round-half-to-even, so 2.5 becomes
        // 2 and -0.6 becomes -1; y takes the world height.
        transform.localPosition = new Vector3(Mathf.RoundToInt(localPos.x), transform.position.y, Mathf.RoundToInt(localPos.z));
        skin.transform.localPosition = new Vector3();
    }

    void ResetRotation() {
        if (gravityController.gravityType == GravityController.GravityType.Normal) {
            transform.rotation = Quaternion.identity;
        } else if (gravityController.gravityType == GravityController.GravityType.Inverted) {
            // This quaternion is a 180° turn about X, holding the player upside down under
            // inverted gravity.
            transform.rotation = new Quaternion(1, 0, 0, 0);
        }
        skin.transform.localRotation = Quaternion.identity;
    }

    void UpdateVariables(bool readGodKey = true) {
        // can_move is false while falling, rolling, climbing, teleporting, blinking or during a
        // level transition.
        can_move = !detectorController.is_falling && !is_moving && !is_climbing && !is_being_teleported && !blink.is_blinking && !rulesController.doingTransition;
        // Passing false skips the god-mode toggle entirely.
        if (readGodKey && Input.GetKeyDown(KeyCode.G)) {
            RoundPosition();
            ResetRotation();
            god_mode = !god_mode;
            this.GetComponent<Rigidbody>().useGravity = !god_mode;
            // As a trigger the collider no longer blocks movement, and with gravity off and
            // velocity cleared the player stays where god moves put it.
            this.GetComponent<Collider>().isTrigger = god_mode;
            this.GetComponent<Rigidbody>().velocity = Vector3.zero;
        }
    }

    /// <summary>
    /// Rolls when the neighbouring cell is free; otherwise climbs if that wall is climbable and
    /// both the opposite cell and the cell above are free. Climb's rotation axis is perpendicular
    /// to its move axis, such as a move of -1 on X with a rotation of +1 about Z.
    /// </summary>
    void TryRollingClimbing(bool XN, bool XP, bool ZN, bool ZP, bool Sprint) {
        if (XN) {
            if (detectorController.freeXN) {
                StartCoroutine(Roll(-1, 0, Sprint, detectorController.floor));
            } else if (detectorController.canClimbXN && detectorController.freeXP && detectorController.freeYP) {
                StartCoroutine(Climb(moveXN, -1, 0, 0, 1, detectorController.wallXN));
            }
        } else if (XP) {
            if (detectorController.freeXP) {
                StartCoroutine(Roll(1, 0, Sprint, detectorController.floor));
            } else if (detectorController.canClimbXP && detectorController.freeXN && detectorController.freeYP) {
                StartCoroutine(Climb(moveXP, 1, 0, 0, -1, detectorController.wallXP));
            }
        } else if (ZN) {
            if (detectorController.freeZN) {
                StartCoroutine(Roll(0, -1, Sprint, detectorController.floor));
            } else if (detectorController.canClimbZN && detectorController.freeZP && detectorController.freeYP) {
                StartCoroutine(Climb(moveZN, 0, -1, -1, 0, detectorController.wallZN));
            }
        } else if (ZP) {
            if (detectorController.freeZP) {
                StartCoroutine(Roll(0, 1, Sprint, detectorController.floor));
            } else if (detectorController.canClimbZP && detectorController.freeZN && detectorController.freeYP) {
                StartCoroutine(Climb(moveZP, 0, 1, 1, 0, detectorController.wallZP));
            }
        }
    }

    /// <summary>
    /// Moves a whole unit per frame, Space up and Shift down; these can combine with a horizontal
    /// step in the same frame.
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

    IEnumerator Roll(int x, int z, bool sprint, GameObject floor) {
        // The gravity enum's integer value scales the skin's vertical offset and turn below.
        int offsetGravity = (int)gravityController.gravityType;

        is_moving = true;
        GetComponent<Rigidbody>().useGravity = false;
        Vector3 startPos = transform.position;
        Vector3 startFloorPos = floor.transform.position;
        Vector3 deltaFloorPos = new Vector3();
        skin.transform.localPosition = new Vector3();
        ResetRotation();
        float pi = Mathf.PI;
        // The centre swings around the leading bottom edge at radius √2/2 as θ goes from 3π/4 to
        // π/4: the horizontal offset √2/2·cosθ + 0.5 runs from 0 to 1, and the lift √2/2·sinθ −
        // 0.5 peaks at 0.207 when θ is π/2.
        float currentTheta = 3 * pi / 4;
        int i = 0;
        float limit = roll_frames;
        if (sprint) limit = roll_sprint_frames;
        // With 12 frames each step is −π/24 radians of sweep and 7.5° of skin turn, summing to π/2
        // and 90°.
        float incrementor1 = (-pi / 2) / limit;
        float incrementor2 = (90) / limit;
        while (i < limit) {
            i++;
            currentTheta = 3 * pi / 4 + i * incrementor1;
            // Re-reading the floor each frame makes the roll follow a moving floor.
            deltaFloorPos = floor.transform.position - startFloorPos;
            transform.position = startPos + deltaFloorPos + new Vector3(x * (0.5f * Mathf.Sqrt(2) * Mathf.Cos(currentTheta) + 0.5f), 0, z * (0.5f * Mathf.Sqrt(2) * Mathf.Cos(currentTheta) + 0.5f));
            transform.rotation = Quaternion.identity;
            skin.transform.localPosition = new Vector3(0, offsetGravity * (0.5f * Mathf.Sqrt(2) * Mathf.Sin(currentTheta) - 0.5f), 0);
            // Rotate adds to the skin's current rotation, so the per-frame increments accumulate
            // to the full 90°.
            skin.transform.Rotate(offsetGravity * z * incrementor2, 0, offsetGravity * -x * incrementor2);
            yield return null;
        }
        deltaFloorPos = floor.transform.position - startFloorPos;
        // The end position is set exactly rather than from cosθ, so the player lands a whole cell
        // away.
        transform.position = startPos + deltaFloorPos + new Vector3(x, 0, z);

        skin.transform.localPosition = new Vector3();
        ResetRotation();

        // This extra frame keeps is_moving set through one more Update, so the next action starts
        // no earlier than one frame after the cube lands.
        yield return null;
        is_moving = false;
        GetComponent<Rigidbody>().useGravity = !god_mode;
        // Update has already read this frame's G, so the key is not read a second time here.
        UpdateVariables(false);
        // The roll or splash sound plays only if the player did not roll off into a fall.
        if (!detectorController.is_falling) {
            if (!water) {
                audioController.PlayRollSound();
            } else {
                audioController.PlaySplashSound();
            }
        }
    }

    IEnumerator Climb(KeyCode key, int axisPosX, int axisPosZ, int axisRotX, int axisRotZ, GameObject wall) {
        int offsetGravity = (int)gravityController.gravityType;
        
        is_climbing = true;
        GetComponent<Rigidbody>().useGravity = false;
        Vector3 start = transform.position;
        Vector3 startWallPos = wall.transform.position;
        Vector3 deltaWallPos = new Vector3();

        // Per-step offsets for the climb, 25 entries indexed by i. Along the move axis the cube
        // first moves away from the wall to −0.207 at step 6 while rising to height 1 at step 12,
        // then it moves forward to 1 while the height bulges to 1.207 at step 18.
        float[] listValuesXZ =
        {   0, 
           -0.057f,
           -0.113f,
           -0.149f,
           -0.185f,
           -0.196f,
           -0.207f,
           -0.196f,
           -0.185f,
           -0.149f,
           -0.113f,
           -0.057f,
           0,
            0.072f,
            0.145f,
            0.23f,
            0.316f,
            0.408f,
            0.5f,
            0.591f, 
            0.682f,
            0.769f,
            0.856f,
            0.928f,
            1
        };
        float[] listValuesY =
        {   0, 
            0.072f,
            0.145f,
            0.23f,
            0.316f,
            0.408f,
            0.5f,
            0.591f,
            0.682f,
            0.769f,
            0.856f,
            0.928f,
            1,
            1.057f,
            1.113f,
            1.149f,
            1.185f,
            1.196f,
            1.207f,
            1.196f,
            1.185f,
            1.149f,
            1.113f,
            1.057f,
            1
        };

        bool keep_climbing = true;
        // i starts at 1, so the first frame decides the direction: holding the key goes forward,
        // releasing it drops to 0 and cancels the climb, and holding LeftControl freezes the step.
        int i = 1;
        while (keep_climbing) {
            deltaWallPos = wall.transform.position - startWallPos;	
            if (!Input.GetKey(KeyCode.LeftControl)) {
                if (Input.GetKey(key)) {
                    i++;
                } else {
                    i--;
                }
            }
            transform.position = start + deltaWallPos + new Vector3(listValuesXZ[i] * axisPosX, offsetGravity * listValuesY[i], listValuesXZ[i] * axisPosZ);
            transform.rotation = Quaternion.identity;
            // The skin tilts 7.5° per step, reaching 90° at step 12 of 24.
            skin.transform.localRotation = Quaternion.Euler(offsetGravity * 7.5f * i * axisRotX, 0, offsetGravity * 7.5f * i * axisRotZ);

            // Step 0 returns to the start and step 24 ends one cell over and one up, scaled by the
            // gravity value; either end resets the rotations and leaves the loop.
            if (i == 0) {
                skin.transform.localRotation = Quaternion.identity;
                transform.rotation = Quaternion.identity;
                transform.position = start + deltaWallPos;
                keep_climbing = false;
            } else if (i == listValuesXZ.Length - 1) {
                skin.transform.localRotation = Quaternion.identity;
                transform.rotation = Quaternion.identity;
                transform.position = start + deltaWallPos + new Vector3(axisPosX, offsetGravity, axisPosZ);
                keep_climbing = false;
            }
            yield return null;
        }
        // The sound and the gravity restore run for both a finished and a cancelled climb, and
        // is_climbing stays set 0.05 seconds longer.
        audioController.PlayRollSound();
        GetComponent<Rigidbody>().useGravity = !god_mode;
        yield return new WaitForSeconds(0.05f);
        is_climbing = false;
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
