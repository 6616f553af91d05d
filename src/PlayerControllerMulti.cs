/*
 * Moves a networked player cube on a unit grid. It rolls the cube over an edge or climbs it up a
 * wall, one cell per move, and G toggles a free-flying god mode. Only the local player's Update
 * reads input. It rebuilds can_move from the child detector's falling flag and the is_moving,
 * is_climbing and teleport flags, then starts at most one Roll or Climb coroutine per frame. Those
 * coroutines hold their flag for their whole run, so no second move can start. Between moves the
 * cube is snapped to integer x and z and its rotation is reset to match gravity. The server
 * reloads the scene for every client on R or on enemy contact.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public class PlayerControllerMulti : PlayerControllerBase {

    /// <summary>
    /// Roll and Climb set these for their whole run, and UpdateVariables folds them into can_move.
    /// </summary>
    public bool is_moving, is_climbing;
    public bool can_move = true;

    /// <summary>
    /// can_jc is a one-shot latch for the J+C sound, water follows Water trigger contact, and
    /// reloading keeps enemy contact from requesting more than one reload.
    /// </summary>
    bool can_jc = true, water, reloading;
    /// <summary>
    /// Frames per roll: 12 frames turn the skin 7.5 degrees each, and the 6 sprint frames turn it
    /// 15 degrees each.
    /// </summary>
    float roll_frames = 12f, roll_sprint_frames = 6f, climb_frames = 24f;
    GameObject skin, levelRules;
    Scene currentScene;
    
    DetectorController detectorController;
    GravityController gravityController;
    AudioController audioController;
    NetworkManager nwManager;

    
    void Awake() {
        is_being_teleported = false;

        // The skin child is what tilts and lifts during a roll while the root follows the grid; if
        // the child is missing, the .gameObject access throws.
        skin = transform.FindChild("PlayerSkin").gameObject;

        // The scene must hold an object tagged LevelRules that carries a GravityController, or the
        // GetComponent call below fails.
        levelRules = GameObject.FindWithTag("LevelRules");
        currentScene = SceneManager.GetActiveScene();

        detectorController = GetComponentInChildren<DetectorController>();
        gravityController = levelRules.GetComponent<GravityController>();
        audioController = GameObject.Find("AudioController").GetComponent<AudioController>();

        // Snaps the spawn position onto the grid before any input is read.
        RoundPosition();
        ResetRotation();

        
		nwManager = GameObject.Find("NetworkManager").GetComponent<NetworkManager>();

    }
    void Update() {
		// Non-local copies of the player skip all input, so each client drives only its own cube.
		if (!isLocalPlayer)
		{
			return;
		} else {
			// Enables the child camera named "Main Camera" on the local player only, so each
			// client views from its own cube.
			foreach (Transform child in transform) {
				if (child.name == "Main Camera") {
					child.gameObject.GetComponent<Camera>().enabled = true;
				}
			}
		}
		
		
		if (Input.GetKeyDown (KeyCode.R) && isServer) {
			// The server reloads the current scene for every connected client, once a press.
			nwManager.ServerChangeScene (currentScene.name);
		}
		
        UpdateVariables();
        
        // can_jc is never set back to true, so the sound plays once per player instance.
        if (can_jc && Input.GetKey(KeyCode.J) && Input.GetKey(KeyCode.C)) {
            can_jc = false;
            audioController.PlayJC();
        }
        

        // Shift means sprint while rolling and descend in god mode.
        bool Sprint = Input.GetKey(KeyCode.LeftShift);
        // Each direction flag is true only when its key is the only one of the four held, so
        // holding XN and ZP together moves nowhere and diagonals are impossible.
        bool XN = Input.GetKey(moveXN) && !Input.GetKey(moveZN) && !Input.GetKey(moveZP) && !Input.GetKey(moveXP);
        bool XP = Input.GetKey(moveXP) && !Input.GetKey(moveZN) && !Input.GetKey(moveXN) && !Input.GetKey(moveZP);
        bool ZN = Input.GetKey(moveZN) && !Input.GetKey(moveZP) && !Input.GetKey(moveXN) && !Input.GetKey(moveXP);
        bool ZP = Input.GetKey(moveZP) && !Input.GetKey(moveZN) && !Input.GetKey(moveXN) && !Input.GetKey(moveXP);


        if (god_mode) {
            // Quaternion.identity is used as "no rotation" throughout.
            transform.rotation = Quaternion.identity;
            TryGodMoving(XN, XP, ZN, ZP, Sprint);
        }

        else {
            // The snap runs only between moves. It is skipped while falling, so x and z aren't
            // forced while physics carries the cube down.
            if ((!is_climbing) && (!is_moving)) {
                ResetRotation();

                if (!detectorController.is_falling) {
                    RoundPosition();
                }
            }

            
            // Flipping gravity takes this frame's turn, and marking the cube as falling blocks
            // movement until the detector reports landing.
            if (Input.GetKeyDown(KeyCode.F)) {
                gravityController.InvertGravity(true);
                detectorController.is_falling = true;
            }
            else if (can_move) {
                TryRollingClimbing(XN, XP, ZN, ZP, Sprint);
            }
            
        }
    }

    void RoundPosition() {
        Vector3 localPos = transform.localPosition;
        // Rounds x and z to the nearest integer and keeps y: local (2.6, 1.3, -0.4) becomes (3, y,
        // 0). Mathf.RoundToInt sends .5 to the even integer, so 2.5 becomes 2.
        transform.localPosition = new Vector3(Mathf.RoundToInt(localPos.x), transform.position.y, Mathf.RoundToInt(localPos.z));
        skin.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Normal gravity gives no rotation, and Inverted gives 180 degrees about X (quaternion
    /// 1,0,0,0). Any other type leaves the root as it is, but the skin is always reset.
    /// </summary>
    void ResetRotation() {
        if (gravityController.gravityType == GravityController.GravityType.Normal) {
            transform.rotation = Quaternion.identity;
        } else if(gravityController.gravityType == GravityController.GravityType.Inverted) {
            transform.rotation = new Quaternion(1f, 0f, 0f, 0f);
        } else {
        }
        skin.transform.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// Roll calls this with readGodKey false, so a G press is toggled only once per frame, by
    /// Update.
    /// </summary>
    void UpdateVariables(bool readGodKey = true) {
        can_move = (!detectorController.is_falling) && (!is_moving) && (!is_climbing) && (!is_being_teleported);

        if (readGodKey && Input.GetKeyDown(KeyCode.G)) {
            RoundPosition();
            ResetRotation();
            god_mode = !god_mode;
            // God mode turns rigidbody gravity off so the cube hovers; leaving it turns gravity
            // back on.
            GetComponent<Rigidbody>().useGravity = !god_mode;
        }
    }

    /// <summary>
    /// Rolls when the neighbouring cell that way is free. Otherwise it climbs only if that side is
    /// climbable and both the opposite side and the cell above are free.
    /// </summary>
    void TryRollingClimbing(bool XN, bool XP, bool ZN, bool ZP, bool Sprint) {
        if (XN) {
            if (detectorController.freeXN) {
                StartCoroutine(Roll(-1, 0, Sprint));
            } else if (detectorController.canClimbXN && detectorController.freeXP && detectorController.freeYP) {
                StartCoroutine(Climb(moveXN, -1, 0, 0, 1, detectorController.wallXN));
            }
        } else if (XP) {
            if (detectorController.freeXP) {
                StartCoroutine(Roll(1, 0, Sprint));
            } else if (detectorController.canClimbXP && detectorController.freeXN && detectorController.freeYP) {
                StartCoroutine(Climb(moveXP, 1, 0, 0, -1, detectorController.wallXP));
            }
        } else if (ZN) {
            if (detectorController.freeZN) {
                StartCoroutine(Roll(0, -1, Sprint));
            } else if (detectorController.canClimbZN && detectorController.freeZP && detectorController.freeYP) {
                StartCoroutine(Climb(moveZN, 0, -1, -1, 0, detectorController.wallZN));
            }
        } else if (ZP) {
            if (detectorController.freeZP) {
                StartCoroutine(Roll(0, 1, Sprint));
            } else if (detectorController.canClimbZP && detectorController.freeZN && detectorController.freeYP) {
                StartCoroutine(Climb(moveZP, 0, 1, 1, 0, detectorController.wallZP));
            }
        }
    }

    /// <summary>
    /// Each held key jumps a whole unit every frame. Space and Shift can combine with a direction,
    /// and holding both cancels the vertical move.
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

    IEnumerator Roll(int x, int z, bool sprint) {
        // Read once at the start, so a gravity flip during the roll doesn't change its arc. The
        // vertical lift and skin turn are scaled by this integer.
        int GravityCorrection = (int)gravityController.gravityType;

        is_moving = true;
        // Physics gravity is off while the script sets the position each frame.
        GetComponent<Rigidbody>().useGravity = false;

        Vector3 startPos = transform.position;
        skin.transform.localPosition = Vector3.zero;
        ResetRotation();

        float pi = Mathf.PI;
        // Theta runs from 3π/4 down to π/4 over limit frames, a quarter turn around the cube's
        // bottom edge.
        float currentTheta = 3f * pi / 4f;

        int limit = (int)roll_frames;
        if (sprint)
            limit = (int)roll_sprint_frames;
        float incrementor1 = -(pi / 2f) / limit;
        float incrementor2 = 90f / limit;

        int n = 0;
        while (n < limit) {
            n++;
            currentTheta = 3f * pi / 4f + n * incrementor1;
            // The offset is x·(√2/2·cos θ + 0.5). At θ = 3π/4 it is 0, and at π/4 it is 1, so the
            // cube travels exactly one cell.
            transform.position = startPos + new Vector3(x * ((0.5f * Mathf.Sqrt(2f)) * Mathf.Cos(currentTheta) + 0.5f), 0f, z * ((0.5f * Mathf.Sqrt(2f)) * Mathf.Cos(currentTheta) + 0.5f));
            transform.rotation = Quaternion.identity;
            // The skin lift is √2/2·sin θ − 0.5: 0 at both ends and about 0.207 at θ = π/2, where
            // the cube stands on its edge.
            skin.transform.localPosition = new Vector3(0f, GravityCorrection * ((0.5f * Mathf.Sqrt(2f)) * Mathf.Sin(currentTheta) - 0.5f), 0f);
            // Rotate adds to the current rotation, so limit steps of 90/limit degrees sum to a 90
            // degree tip.
            skin.transform.Rotate(GravityCorrection * z * incrementor2, 0f, GravityCorrection * -x * incrementor2);
            yield return null;
        }
        
        
        // Ends on the exact cell, so floating-point error from the arc never builds up.
        transform.position = startPos + new Vector3(x, 0f, z);

        skin.transform.localPosition = Vector3.zero;
        ResetRotation();

        // Waits one more frame with is_moving still set before releasing the cube.
        yield return null;

        is_moving = false;
        // Restores gravity only if god mode wasn't switched on during the roll.
        GetComponent<Rigidbody>().useGravity = !god_mode;

        // Refreshing state here lets a fall that started at the end of the roll suppress the
        // landing sound. Update has already read this frame's G, so the key is not read again.
        UpdateVariables(false);
        if (!detectorController.is_falling) {
            if (!water) {
                audioController.PlayRollSound();
            } else {
                audioController.PlaySplashSound();
            }
        }
        
    }

    IEnumerator Climb(KeyCode key, int axisPosX, int axisPosZ, int axisRotX, int axisRotZ, GameObject wall) {
        // Captured once, like Roll, so the climb's height and skin turn keep their direction for
        // the whole climb.
        int GravityCorrection = (int)gravityController.gravityType;

        is_climbing = true;
        GetComponent<Rigidbody>().useGravity = false;
        Vector3 start = transform.position;
        // The wall may move. Adding its offset from this start position each frame lets the cube
        // ride along and land relative to the wall.
        Vector3 startWallPos = wall.transform.position;
        Vector3 deltaWallPos = Vector3.zero;

        // Both tables have 25 entries, indexed by i. Index 0 is the start and index 24 the
        // finished climb, where XZ is 1 and Y is 1.
        float[] listValuesXZ = { 0f, -0.057f, -0.113f, -0.149f, -0.185f, -0.196f, -0.207f, -0.196f, -0.185f, -0.149f, -0.113f, -0.057f, 0f,
        0.072f, 0.145f, 0.23f, 0.316f, 0.408f, 0.5f, 0.591f, 0.682f, 0.769f, 0.856f, 0.928f, 1f };

        float[] listValuesY = { 0f, 0.072f, 0.145f, 0.23f, 0.316f, 0.408f, 0.5f, 0.591f, 0.682f, 0.769f, 0.856f, 0.928f, 1f,
        1.057f, 1.113f, 1.149f, 1.185f, 1.196f, 1.207f, 1.196f, 1.185f, 1.149f, 1.113f, 1.057f, 1f };

        bool keep_climbing = true;
        // i starts at 1, so releasing the key on the first frame drops it to 0 and ends the climb
        // back at the start.
        int i = 1;
        while (keep_climbing) {
            deltaWallPos = wall.transform.position - startWallPos;

            // Holding LeftControl freezes i and pauses the climb. Otherwise the key moves one
            // index forward per frame and releasing it moves back.
            if (!Input.GetKey(KeyCode.LeftControl)) {
                if (Input.GetKey(key))
                    i++;
                else
                    i--;
            } 

            transform.position = start + deltaWallPos + new Vector3(listValuesXZ[i] * axisPosX, GravityCorrection * listValuesY[i], listValuesXZ[i] * axisPosZ);
            transform.rotation = Quaternion.identity;
            // The skin turns 7.5·i degrees: 90 at i = 12 and 180 at i = 24.
            skin.transform.localRotation = Quaternion.Euler(GravityCorrection * 7.5f * i * axisRotX, 0f, GravityCorrection * 7.5f * i * axisRotZ);

            // Both ends snap exactly, to the start or to one cell over and one up, before the loop
            // exits.
            if (i == 0) {
                skin.transform.localRotation = Quaternion.identity;
                transform.rotation = Quaternion.identity;
                transform.position = start + deltaWallPos;
                keep_climbing = false;
            } else if (i == listValuesXZ.Length-1) {
                skin.transform.localRotation = Quaternion.identity;
                transform.rotation = Quaternion.identity;
                transform.position = start + deltaWallPos + new Vector3(axisPosX, GravityCorrection, axisPosZ);
                keep_climbing = false;
            }

            yield return null;
        }

        audioController.PlayRollSound();
        GetComponent<Rigidbody>().useGravity = !god_mode;
        // The short wait keeps is_climbing set and so can_move false a little after the cube
        // lands.
        yield return new WaitForSeconds(0.05f);
        is_climbing = false;
    }

    /// <summary>
    /// Enter and Stay both set water, and Exit clears it. Roll reads it to choose the splash sound.
    /// </summary>
    void OnTriggerEnter(Collider other) {
        if (other.CompareTag("Water")) {
            water = true;
        }
    }

    void OnTriggerStay(Collider other) {
        if (other.CompareTag("Water")) {
            water = true;
        }

		// Touching an enemy makes the server reload the level for everyone, once, though this fires
		// every physics step while contact lasts.
		if(isServer && !reloading && (other.CompareTag ("EnemyBody")||other.CompareTag("ShootingEnemy"))){
			// Set before the call, so later contact steps don't request the change again.
			reloading = true;
			nwManager.ServerChangeScene (currentScene.name);
		}
    }

    void OnTriggerExit(Collider other) {
        if (other.CompareTag("Water")) {
            water = false;
        }
    }

    /// <summary>
    /// Tints only the local player's own cube green, telling it apart from the other players.
    /// </summary>
    public override void OnStartLocalPlayer (){
		GetComponent<MeshRenderer> ().material.color = Color.green;
	}

}
