/*
 * Drives a grid-based rolling cube for the local networked player. Each frame Update reads the
 * keys and refreshes can_move from DetectorController's falling flag and the coroutine flags. It
 * then either moves the cube freely in god mode or starts a Move or Climb coroutine. Those
 * coroutines set is_moving or is_climbing first and clear it last, so while one runs can_move
 * stays false and no second step starts. Both turn Rigidbody gravity off for the animation and
 * back to !god_mode afterwards. The parent transform keeps the grid position, while the PlayerSkin
 * child carries the visual offset and tilt.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;

public class ClientScript : NetworkBehaviour {

	public bool is_moving, is_climbing, is_being_teleported, god_mode;
    public bool can_move = true;

    public KeyCode moveXN = KeyCode.Z;   // move -X
    public KeyCode moveZN = KeyCode.Q;      // move -Z
    public KeyCode moveXP = KeyCode.S;     // move +X
    public KeyCode moveZP = KeyCode.D;     // move +Z

    private GameObject skin;
    private Scene currentScene;
    private DetectorController detectorController;
    private AudioController audioController;

    private bool can_jc = true;

    /// <summary>
    /// Frame counts for one roll step: 12 normally and 6 with Shift held, so a sprint roll covers
    /// the same one unit in half the time.
    /// </summary>
    private float roll_frames = 12;
    private float roll_sprint_frames = 6;
    private float climb_frames = 24;

    private int CurrentGrav = 1; // normal gravity

    private void Awake(){
        is_being_teleported = false;

        // Animations offset and rotate this child, so the parent transform can stay axis-aligned.
        skin = transform.FindChild("PlayerSkin").gameObject;
        currentScene = SceneManager.GetActiveScene();
        detectorController = GetComponentInChildren<DetectorController>();
        audioController = GetComponent<AudioController>();
        // Snapping at spawn puts X and Z on whole-number cells before any roll starts from them.
        RoundPosition();
        ResetRotation();
    }

    // Update is called once per frame
    void Update () {
       
        // Every player object runs this script, but only the local player's instance reads the
        // keyboard.
        if (!isLocalPlayer) {
            return;
        }

        // GetKeyDown is true only on the frame R goes down, so holding R reloads the scene once.
        if (Input.GetKeyDown(KeyCode.R)) {  // reset
            SceneManager.LoadScene(currentScene.name); 
        } 

        UpdateVariables();

        // can_jc is cleared on the first J+C press, so this instance plays the sound only once.
        if (can_jc && Input.GetKey(KeyCode.J) && Input.GetKey(KeyCode.C)) {   // JC !!!
            can_jc = false;
            audioController.PlayJC();
        }       
        
        bool Sprint = Input.GetKey(KeyCode.LeftShift);
        // Each direction is true only when its key is the only one of the four held. For example,
        // Z alone gives XN, but Z with Q gives nothing, so combined keys never start a step.
        bool XN = Input.GetKey(moveXN) && !(Input.GetKey(moveZN) || Input.GetKey(moveZP) || Input.GetKey(moveXP));
        bool XP = Input.GetKey(moveXP) && !(Input.GetKey(moveZN) || Input.GetKey(moveXN) || Input.GetKey(moveZP));
        bool ZN = Input.GetKey(moveZN) && !(Input.GetKey(moveZP) || Input.GetKey(moveXN) || Input.GetKey(moveXP));
        bool ZP = Input.GetKey(moveZP) && !(Input.GetKey(moveZN) || Input.GetKey(moveXN) || Input.GetKey(moveXP));

        if(god_mode){
            transform.rotation = Quaternion.identity;
            TryGodMoving(XN, XP, ZN, ZP, Sprint);
        }
        else{
            // Between steps the cube is straightened. X and Z are snapped only when not falling,
            // so a falling cube is left to the physics.
            if (!is_climbing && !is_moving) {   // If not climbing or moving, reset rotation of the Object
                ResetRotation();

                if(!detectorController.is_falling){     // rounds position
                    RoundPosition();
                }
            }

            if (can_move) {
                TryRollingClimbing(XN, XP, ZN, ZP, Sprint);
            }
        }
    }

    void RoundPosition(){
        Vector3 pos = transform.localPosition;
        transform.localPosition = new Vector3(Mathf.RoundToInt(pos.x), transform.position.y, Mathf.RoundToInt(pos.z));
    }

    void ResetRotation(){
        transform.rotation = Quaternion.identity;
        skin.transform.localRotation = Quaternion.identity;
    }

    void UpdateVariables(bool readGodKey = true){
        // Recomputed every frame: false while falling, rolling, climbing or being teleported.
        can_move = !detectorController.is_falling && !is_moving && !is_climbing && !is_being_teleported;
        // Toggling god mode snaps and straightens the cube first. Gravity stays off while god mode
        // is on, so free flight does not drop.
        if(readGodKey && Input.GetKeyDown(KeyCode.G)){
            RoundPosition();
            ResetRotation();
            god_mode = !god_mode;
            GetComponent<Rigidbody>().useGravity = !god_mode;
        }
    }

    /// <summary>
    /// At most one direction is true here. A free neighbour cell starts a roll. Otherwise a climb
    /// is tried when the detector reports a climbable face and both the opposite side and the cell
    /// above are free.
    /// </summary>
    void TryRollingClimbing(bool XN, bool XP, bool ZN, bool ZP, bool Sprint){
        if(XN){
            if(detectorController.freeXN){
                StartCoroutine(Move(-1, 0, Sprint));
            }
            else if(detectorController.canClimbXN && detectorController.freeXP && detectorController.freeYP){
                // The last two arguments choose the skin's tilt axis. Steps along X tilt around Z,
                // with +1 for -X and -1 for +X. Steps along Z tilt around X, with the sign
                // matching the direction.
                StartCoroutine(Climb(moveXN, -1, 0, 0, 1));
            }
        }
        else if(XP){
            if(detectorController.freeXP){
                StartCoroutine(Move(1, 0, Sprint));
            }
            else if(detectorController.canClimbXP && detectorController.freeXN && detectorController.freeYP){
                StartCoroutine(Climb(moveXP, 1, 0, 0, -1));
            }
        }
        else if(ZN){
            if(detectorController.freeZN){
                StartCoroutine(Move(0, -1, Sprint));
            }
            else if(detectorController.canClimbZN && detectorController.freeZP && detectorController.freeYP){
                StartCoroutine(Climb(moveZN, 0, -1, -1, 0));
            }
        }
        else if(ZP){
            if(detectorController.freeZP){
                StartCoroutine(Move(0, 1, Sprint));
            }
            else if(detectorController.canClimbZP && detectorController.freeZN && detectorController.freeYP){
                StartCoroutine(Climb(moveZP, 0, 1, 1, 0));
            }
        }
    }

    /// <summary>
    /// Each active key shifts the cube one whole unit per frame, with no animation. Space lifts it
    /// and the sprint key lowers it.
    /// </summary>
    void TryGodMoving(bool XN, bool XP, bool ZN, bool ZP, bool Sprint){
        if(XN){
            GodMove(-1, 0, 0);
        }
        if(XP){
            GodMove(1, 0, 0);
        }
        if(ZN){
            GodMove(0, 0, -1);
        }
        if(ZP){
            GodMove(0, 0, 1);
        }
        if(Input.GetKey(KeyCode.Space)){  // move up
            GodMove(0, 1, 0);
        }
        if(Sprint){
            GodMove(0, -1, 0);
        }
    }

    /// <summary>
    /// Yields one frame per count. A count of zero or below finishes at once.
    /// </summary>
    IEnumerator WaitForFrames(int count)
     {
         while (count > 0)
         {
             yield return null;
             count--;
         }
     }

    void GodMove(int x, int y, int z){
        transform.position += new Vector3(x, y, z);
    }

    /// <summary>
    /// Rolls one cell along x or z (each -1, 0 or 1) by pivoting the cube around its bottom leading
    /// edge.
    /// </summary>
    IEnumerator Move(int x, int z, bool sprint){
        is_moving = true;

        GetComponent<Rigidbody>().useGravity = false;
        var startPos = transform.position; 

        // Movement animation
        skin.transform.localPosition = Vector3.zero;
        skin.transform.localRotation = Quaternion.identity;
        float pi = Mathf.PI;
        // Theta runs from 3π/4 down to π/4 over limit frames. The horizontal offset 0.5√2·cos θ +
        // 0.5 goes from 0 at the start to 1 at the end. The skin's lift 0.5√2·sin θ − 0.5 is 0 at
        // both ends and about 0.207 at θ = π/2.
        float currentTheta = 3*pi/4;
        
        float limit = roll_frames;
        if(sprint){
            limit = roll_sprint_frames;
        }
        float incrementor1 = -(pi/2)/limit;
        // Degrees of tilt per frame: 90/12 = 7.5 normally and 90/6 = 15 when sprinting, summing to
        // a quarter turn either way.
        float incrementor2 = 90/limit;
        for (int i = 1; i <= limit; i++){
            currentTheta = 3*pi/4 + i*incrementor1;
            // Offsets when rolling : <nb position in array> * (Cos(<nb position in array> * <angle of one position>) * <distance between the two center of Rotation> + <distance to a surface>)
            transform.position = startPos + new Vector3(x * (0.5f * Mathf.Sqrt(2) * Mathf.Cos(currentTheta) + 0.5f), 0, z * (0.5f * Mathf.Sqrt(2) * Mathf.Cos(currentTheta) + 0.5f));
            transform.rotation = Quaternion.identity;
            skin.transform.localPosition = new Vector3(0, 0.5f * Mathf.Sqrt(2) * Mathf.Sin(currentTheta) - 0.5f, 0);
            skin.transform.Rotate(z*incrementor2, 0, -x*incrementor2);

            yield return null;
        }
        // Setting exactly one unit clears any rounding left by the cosine steps.
        transform.position = startPos + new Vector3(x, 0, z);

        skin.transform.localPosition = Vector3.zero;
        skin.transform.localRotation = Quaternion.identity;

        // Keeps is_moving set for one more frame at the final position.
        yield return null;

        is_moving = false;
        GetComponent<Rigidbody>().useGravity = !god_mode;
        
        // The roll sound plays only if the cube has landed on something. Rolling off an edge is
        // silent. Update has already read this frame's G, so the key is not read again.
        UpdateVariables(false);
        if(!detectorController.is_falling){
            audioController.PlayRollSound();
        }
    }
    
    /// <summary>
    /// Climbs onto the block ahead step by step while the key is held. Releasing the key replays
    /// the steps backwards, so the climb can be called off.
    /// </summary>
    IEnumerator Climb(KeyCode key, int axisPosX, int axisPosZ, int axisRotX, int axisRotZ){
        is_climbing = true;
        GetComponent<Rigidbody>().useGravity = false;

        // Movement animation
		var start = transform.position; 
		
        // Per-step offsets, 25 entries each: along the climb axis and upward. Both tables start at
        // 0 and end at 1, meaning one cell over and one cell up.
        float[] listValuesXZ = { 0, -0.057f, -0.113f, -0.149f, -0.185f, -0.196f, -0.207f, -0.196f, -0.185f, -0.149f, -0.113f, -0.057f, 0, 0.072f, 0.145f, 0.23f, 0.316f, 0.408f, 0.5f, 0.591f, 0.682f, 0.769f, 0.856f, 0.928f, 1};
        float[] listValuesY = { 0, 0.072f, 0.145f, 0.23f, 0.316f, 0.408f, 0.5f, 0.591f, 0.682f, 0.769f, 0.856f, 0.928f, 1, 1.057f , 1.113f, 1.149f, 1.185f, 1.196f, 1.207f, 1.196f, 1.185f, 1.149f, 1.113f, 1.057f, 1};

        // Two functions --> D : XZ position and Y position
        bool keep_climbing = true;
        // i starts at 1 and changes before use. If the key is held, the first frame uses index 2;
        // if not, the climb ends at 0. Tilt is 7.5° per step, so index 12 is a quarter turn.
        for(int i = 1; keep_climbing ;){
            if(Input.GetKey(key)){
                i++;
                skin.transform.localRotation = Quaternion.Euler(7.5f * i* axisRotX, 0, 7.5f * i * axisRotZ);
                transform.position = start + new Vector3(listValuesXZ[i] * axisPosX, listValuesY[i], listValuesXZ[i] * axisPosZ);
                transform.rotation = Quaternion.identity;
            }
            else{
                i--;
                skin.transform.localRotation = Quaternion.Euler(7.5f * i * axisRotX, 0, 7.5f * i * axisRotZ);
                transform.position = start + new Vector3(listValuesXZ[i] * axisPosX, listValuesY[i], listValuesXZ[i] * axisPosZ);
                transform.rotation = Quaternion.identity;
            }

            // Back at step 0 the climb is cancelled and the cube returns exactly to its start
            // cell.
            if(i == 0){
                skin.transform.localRotation = Quaternion.identity;
                transform.rotation = Quaternion.identity;
                transform.position = start;
                keep_climbing = false;
            }
            else if(i == listValuesXZ.Length - 1){
                skin.transform.localRotation = Quaternion.identity;
                transform.rotation = Quaternion.identity;
                // At the last index the cube lands one cell over along the climb axis and one unit
                // up, with the skin upright.
                transform.position = start + new Vector3(axisPosX, 1, axisPosZ);
                keep_climbing = false;
            }

            yield return null;
        }
        // The sound plays after both a finished and a cancelled climb.
        audioController.PlayRollSound();
        
        GetComponent<Rigidbody>().useGravity = !god_mode;
        // is_climbing stays set 0.05 s longer, keeping can_move false for that time.
        yield return new WaitForSeconds(0.05f);
		is_climbing = false;
    }
}
