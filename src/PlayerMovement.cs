/*
 * Moves a unit cube across an integer grid. Each key press either rolls it one cell over its
 * bottom edge, hops, climbs one cell up a wall, or, with gravity toggled off, shifts it one cell
 * at once. Named detector colliders report through the collision callbacks which sides are blocked
 * or climbable, and MoveKeys reads those flags to choose an action. The flags ismoving,
 * isclimbing, isfalling, cameraRotates and isbeingteleported gate input so only one action runs at
 * a time, and the move, jump and climb coroutines clear their own flag when they finish.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerMovement : MonoBehaviour
{
    private Scene currentScene;

    private GameObject soundListener;
    public bool ismoving;
    public bool isfalling;
    public bool isclimbing;
    public bool isbeingteleported;
    public bool cameraRotates;
    public bool platform;
    /// <summary>
    /// Set while a climbable detector touches on that side; a climb is only tried when that same
    /// side is also blocked.
    /// </summary>
    bool climbRight;
    bool climbLeft;
    bool climbForward;
    bool climbBack;

    /// <summary>
    /// Cleared for the length of each gravity-on roll and set again when the roll ends.
    /// </summary>
    public bool cameraFollow = true;
    /// <summary>
    /// Tracks the player's Rigidbody.useGravity as toggled with G; while it is false, Update frees
    /// every direction and clears the motion flags each frame.
    /// </summary>
    bool grav = true;
    public float yStart = 0.5f;

    // this is a description on which direction bellonging to the camera

    public float sprintspeed = 0.8f;
    public float normalspeed = 1.0f;
    public enum CameraPosition { XplusZmin, XplusZplus, XminZplus, XminZmin }
    public CameraPosition cameraPosition;

    public enum GravitationPull { Normal, Inverted }

    // this is the collision detection for the walls
    public bool freeRight = true;
    public bool freeLeft = true;
    public bool freeForward = true;
    public bool freeBack = true;

    // the player controllers
    KeyCode goRight = KeyCode.D;
    KeyCode goLeft = KeyCode.Q;
    KeyCode goForward = KeyCode.Z;
    KeyCode goBack = KeyCode.S;

    private GameObject player;

    // ========================================
    // General functions for moving the player
    // ========================================

    // Start is called before the first frame update
    void Start()
    {
        currentScene = SceneManager.GetActiveScene();
        player = GameObject.FindWithTag("Player");
        soundListener = GameObject.Find("Sound Listener");
    }

    // Update is called once per frame
    void Update()
    {
        // With gravity off, every direction is marked free and the motion flags are cleared each
        // frame, so collision state is ignored and a CheatMove step never leaves ismoving set.
        if (grav == false)
        {
            ismoving = false;
            isclimbing = false;
            isfalling = false;
            freeBack = true;
            freeForward = true;
            freeRight = true;
            freeLeft = true;
        }

        // Rotation is locked only while falling with platform false, so physics cannot tip the
        // cube mid-fall.
        if (isfalling == true && platform == false)
        {
            player.GetComponent<Rigidbody>().freezeRotation = true;
        }
        else
        {
            player.GetComponent<Rigidbody>().freezeRotation = false;
        }

        // While platform is true, the idle grid snap is skipped and x and z are left unrounded.
        if (platform == false)
        {
            UpdatePosition(false);
        }

        transform.localScale = transform.localScale;
        // MoveKeys runs before Reset, so on a frame where a move starts, ismoving is already true
        // and R is ignored.
        MoveKeys();
        Reset();
    }

    // OnCollisionStay is one of the key functions in this script, allowing various colliders to determine the positioning of the cube
    private void OnCollisionStay(Collision collision)
    {
        // Detector names are mirrored to the direction they block: touching LeftDetector or
        // LeftClimbDetector blocks moving right, and the climb variants also allow climbing that
        // way. Stay runs on every physics step while touching, so a flag cleared by another
        // collider's exit is set false again on the next step.
        if (collision.collider.name == "LeftDetector" || collision.collider.name == "LeftClimbDetector")
        {
            freeRight = false;
        }
        if (collision.collider.name == "RightDetector" || collision.collider.name == "RightClimbDetector")
        {
            freeLeft = false;
        }
        if (collision.collider.name == "ForwardDetector" || collision.collider.name == "ForwardClimbDetector")
        {
            freeBack = false;
        }
        if (collision.collider.name == "BackDetector" || collision.collider.name == "BackClimbDetector")
        {
            freeForward = false;
        }
        if (collision.collider.name == "LeftClimbDetector")
        {
            climbRight = true;
        }
        if (collision.collider.name == "RightClimbDetector")
        {
            climbLeft = true;
        }
        if (collision.collider.name == "ForwardClimbDetector")
        {
            climbBack = true;
        }
        if (collision.collider.name == "BackClimbDetector")
        {
            climbForward = true;
        }
    }

    // OnCollisionExit is one of the key functions in this script, allowing various colliders to determine the positioning of the cube
    private void OnCollisionExit(Collision collision)
    {
        // Undoes each flag that OnCollisionStay set for the detector that stopped touching.
        if (collision.collider.name == "LeftDetector" || collision.collider.name == "LeftClimbDetector")
        {
            freeRight = true;
        }
        if (collision.collider.name == "RightDetector" || collision.collider.name == "RightClimbDetector")
        {
            freeLeft = true;
        }
        if (collision.collider.name == "ForwardDetector" || collision.collider.name == "ForwardClimbDetector")
        {
            freeBack = true;
        }
        if (collision.collider.name == "BackDetector" || collision.collider.name == "BackClimbDetector")
        {
            freeForward = true;
        }
        if (collision.collider.name == "LeftClimbDetector")
        {
            climbRight = false;
        }
        if (collision.collider.name == "RightClimbDetector")
        {
            climbLeft = false;
        }
        if (collision.collider.name == "ForwardClimbDetector")
        {
            climbBack = false;
        }
        if (collision.collider.name == "BackClimbDetector")
        {
            climbForward = false;
        }
    }

    void Reset()
    {
        bool resetGame = Input.GetKeyDown(KeyCode.R);
        if (resetGame && !ismoving)
        {
            // Unity refuses to unload the last loaded scene; the single-mode load replaces it.
            if (SceneManager.sceneCount > 1)
            {
                SceneManager.UnloadSceneAsync(currentScene.name);
            }
            // Loading by name in single mode replaces all loaded scenes with a fresh copy of the
            // active one.
            SceneManager.LoadScene(currentScene.name);
        }
    }

    void MoveKeys()
    {
        // G toggles gravity on the player's Rigidbody and grav together, on any frame, even
        // mid-move.
        bool changeGrav = Input.GetKeyDown(KeyCode.G);
        if(changeGrav == true)
        {
            Rigidbody rb = player.GetComponent<Rigidbody>();
            if(grav == true)
            {
                rb.useGravity = false;
                grav = !grav;
            }
            else
            {
                rb.useGravity = true;
                grav = !grav;
           }
        }
        // One gate for every action; each started action holds its own flag until its coroutine
        // ends, so held keys do nothing in the meantime.
        bool canMove = !ismoving && !isfalling && !isclimbing && !cameraRotates && !isbeingteleported;
        if (canMove == true)
        {
            // A jump wins over movement on the frame space is pressed, and it uses up that frame's
            // action.
            bool jump = Input.GetKeyDown(KeyCode.Space);
            if (jump == true)
            {
                ismoving = true;
                yStart = transform.position.y;
                StartCoroutine(Jump(0.03F, 0.2f));
                return;
            }
            bool sprint = Input.GetKey(KeyCode.LeftShift);
            // A direction counts only when it is the sole movement key held, so holding two keys
            // at once, such as D and Z, starts nothing.
            bool right = Input.GetKey(goRight) && !Input.GetKey(goLeft) && !Input.GetKey(goForward) && !Input.GetKey(goBack);
            bool left = Input.GetKey(goLeft) && !Input.GetKey(goRight) && !Input.GetKey(goForward) && !Input.GetKey(goBack);
            bool forward = Input.GetKey(goForward) && !Input.GetKey(goLeft) && !Input.GetKey(goRight) && !Input.GetKey(goBack);
            bool back = Input.GetKey(goBack) && !Input.GetKey(goLeft) && !Input.GetKey(goForward) && !Input.GetKey(goRight);

            if (right)
            {
                // If the side is free, the cube rolls when gravity is on or steps instantly
                // through CheatMove when it is off. If the side is blocked, it climbs when a climb
                // detector touches, otherwise nothing happens. The return keeps each frame to one
                // action.
                if (freeRight)
                {
                    ismoving = true;
                    yStart = transform.position.y;
                    if (grav == true)
                    {
                        cameraFollow = false;
                        StartCoroutine(Move(1, 0, sprint));
                    }
                    else
                    {
                        // ismoving stays true only until the next frame's Update clears it with
                        // gravity off, so holding the key steps one cell every frame.
                        CheatMove(1, 0);
                    }
                }
                else if (climbRight)
                {
                    isclimbing = true;
                    StartCoroutine(Climb(1, 0));
                }
                return;
            }
            if (left)
            {
                if (freeLeft)
                {
                    ismoving = true;
                    yStart = transform.position.y;
                    if (grav == true)
                    {
                        cameraFollow = false;
                        StartCoroutine(Move(-1, 0, sprint));
                    }
                    else
                    {
                        CheatMove(-1, 0);
                    }
                }
                else if (climbLeft)
                {
                    isclimbing = true;
                    StartCoroutine(Climb(-1, 0));
                }
                return;
            }
            if (forward)
            {
                if (freeForward)
                {
                    ismoving = true;
                    yStart = transform.position.y;
                    if (grav == true)
                    {
                        cameraFollow = false;
                        StartCoroutine(Move(0, 1, sprint));
                    }
                    else
                    {
                        CheatMove(0, 1);
                    }
                }
                else if (climbForward)
                {
                    isclimbing = true;
                    StartCoroutine(Climb(0, 1));
                }
                return;
            }
            if (back)
            {
                if (freeBack)
                {
                    ismoving = true;
                    yStart = transform.position.y;
                    if (grav == true)
                    {
                        cameraFollow = false;
                        StartCoroutine(Move(0, -1, sprint));
                    }
                    else
                    {
                        CheatMove(0, -1);
                    }
                }
                else if (climbBack)
                {
                    isclimbing = true;
                    StartCoroutine(Climb(0, -1));
                }
                return;
            }
        }
    }

    // This functions updates the KeyCode depending on the camera's position
    public void UpdateKeys()
    {
        // From each case to the next, every key's meaning turns one step: forward to left, left to
        // back, back to right and right to forward. For example, Z means forward, then left, then
        // back, then right.
        switch (cameraPosition)
        {
            case CameraPosition.XplusZmin:
                goForward = KeyCode.Z;
                goLeft = KeyCode.Q;
                goBack = KeyCode.S;
                goRight = KeyCode.D;
                break;
            case CameraPosition.XplusZplus:
                goForward = KeyCode.D;
                goLeft = KeyCode.Z;
                goBack = KeyCode.Q;
                goRight = KeyCode.S;
                break;
            case CameraPosition.XminZplus:
                goForward = KeyCode.S;
                goLeft = KeyCode.D;
                goBack = KeyCode.Z;
                goRight = KeyCode.Q;
                break;
            case CameraPosition.XminZmin:
                goForward = KeyCode.Q;
                goLeft = KeyCode.S;
                goBack = KeyCode.D;
                goRight = KeyCode.Z;
                break;
        }
    }

    // UpdatePosition snaps the player back onto the grid when it is idle
    void UpdatePosition(bool forceUpdate)
    {
        if (forceUpdate)
        {
            float posX = transform.position.x;
            float posY = transform.position.y;
            float posZ = transform.position.z;
            posX = Mathf.Round(posX);
            posY = Mathf.Round(posY);
            posZ = Mathf.Round(posZ);
            transform.position = new Vector3(posX, transform.position.y, posZ);
            // Quaternion.identity is used here as the reset rotation, the same as in Move and
            // Climb.
            transform.rotation = Quaternion.identity;
        }
        // Idle snap: x and z round to the nearest integer, rotation resets and y is kept.
        // Mathf.Round sends halves to the even integer, so 2.5 becomes 2 and 3.7 becomes 4.
        if (!ismoving && !isfalling && !isclimbing)
        {
            float x = transform.position.x;
            float z = transform.position.z;
            x = Mathf.Round(x);
            z = Mathf.Round(z);
            transform.position = new Vector3(x, transform.position.y, z);
            transform.rotation = Quaternion.identity;
        }
    }

    IEnumerator WaitForFrames(int frameCount)
    {
        while (frameCount > 0)
        {
            frameCount--;
            yield return null;
        }
    }

    IEnumerator Move(int x, int z, bool sprint)
    {
        var startPos = transform.position;
        transform.rotation = Quaternion.identity;

        float pi = Mathf.PI;
        // The cube's centre starts at 135 degrees around its leading bottom edge, at a distance of
        // root 2 over 2, and swings a quarter turn to 45 degrees.
        float currentTheta = 3 * pi / 4;

        int i = 0;
        // A normal roll takes 12 steps with a 0.01 second wait each, and a sprint takes 6 steps of
        // 0.008; WaitForSeconds resumes on a later frame, so each step takes at least one frame.
        int limit = 12;
        float moveSpeed = normalspeed / 100;

        if (sprint == true)
        {
            limit = 6;
            moveSpeed = sprintspeed / 100;
        }
        float incrementor = -(pi / 2) / limit;

        while (i < limit)
        {
            i++;
            currentTheta = 3 * pi / 4 + i * incrementor;
            // Offset from the start: the horizontal part is cos theta times root 2 over 2 plus
            // 0.5, and the height is sin theta times root 2 over 2 minus 0.5. So 135 degrees gives
            // (0, 0), 90 degrees gives 0.5 over and about 0.207 up, and 45 degrees gives one full
            // cell over at the start height.
            transform.position = startPos + new Vector3(x * (.5f * Mathf.Sqrt(2) * Mathf.Cos(currentTheta) + .5f), .5f * Mathf.Sqrt(2) * Mathf.Sin(currentTheta) - .5f, z * (.5f * Mathf.Sqrt(2) * Mathf.Cos(currentTheta) + .5f));
            // 90/limit degrees a step, so both the 12 normal steps and sprint's 6 tip a quarter turn.
            transform.Rotate(90f / limit * z, 0, -90f / limit * x);
            yield return new WaitForSeconds(moveSpeed);
        }

        soundListener.GetComponent<SoundController>().PlayRollSound();

        // Lands exactly one cell over, so no error builds up where the idle snap is skipped, as on
        // a platform.
        transform.position = startPos + new Vector3(x, 0, z);
        transform.rotation = Quaternion.identity;

        // One more wait before ismoving clears keeps the next roll from starting on the landing
        // frame.
        yield return new WaitForSeconds(moveSpeed);
        ismoving = false;
        cameraFollow = true;
    }

    IEnumerator Jump(float speed, float height)
    {
        // Both five-step loops add height to y, 0.2 each by default, so after the ten steps the
        // cube is 2 units higher, with a 0.03 second wait per step.
        for (int i = 0; i < 5; i++)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y + height, transform.position.z);
            yield return new WaitForSeconds(speed);
        }
        for (int i = 0; i < 5; i++)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y + height, transform.position.z);
            yield return new WaitForSeconds(speed);
        }
        // At the top, the cube shifts one cell if exactly one direction key is held and that side
        // is free; the checks use the free flags as they stand at that moment.
        if (Input.GetKey(goRight) && !Input.GetKey(goLeft) && !Input.GetKey(goForward) && !Input.GetKey(goBack) && freeRight)     
        {
            transform.position = new Vector3(transform.position.x + 1, transform.position.y, transform.position.z);
        }
        if (Input.GetKey(goLeft) && !Input.GetKey(goRight) && !Input.GetKey(goForward) && !Input.GetKey(goBack) && freeLeft)     
        {
            transform.position = new Vector3(transform.position.x - 1, transform.position.y, transform.position.z);
        }
        if (Input.GetKey(goForward) && !Input.GetKey(goLeft) && !Input.GetKey(goRight) && !Input.GetKey(goBack) && freeForward)     
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z + 1);
        }
        if (Input.GetKey(goBack) && !Input.GetKey(goLeft) && !Input.GetKey(goForward) && !Input.GetKey(goRight) && freeBack)     
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z - 1);
        }
        // ismoving stays true through these waits, five plus one of speed and then 0.2 seconds,
        // about 0.38 seconds by default, so no new action starts.
        for (int i = 0; i < 5; i++)
        { 
            yield return new WaitForSeconds(speed);
        }

        yield return new WaitForSeconds(speed);
        yield return new WaitForSeconds(0.2f);
        ismoving = false;
    }

    IEnumerator Climb(int x, int z)
    {
        // Gravity is off on this object's Rigidbody for the whole climb so the scripted path is
        // not pulled down.
        GetComponent<Rigidbody>().useGravity = false;
        KeyCode key = goForward;

        float axisRotX = 0;
        float axisRotZ = 0;
        float axisPosX = 0;
        float axisPosZ = 0;

        // For each direction: the key that must stay held, the Euler axis to tip around (negative
        // z for right, positive x for forward), and the horizontal unit that scales the path.
        if (x == 1) // move right
        {
            key = goRight;
            axisRotX = 0;
            axisRotZ = -1;
            axisPosX = 1f;
            axisPosZ = 0f;
        }
        else if (x == -1) // move left
        {
            key = goLeft;
            axisRotX = 0;
            axisRotZ = 1;
            axisPosX = -1f;
            axisPosZ = 0f;
        }
        else if (z == 1) // move forward
        {
            key = goForward;
            axisRotX = 1;
            axisRotZ = 0;
            axisPosX = 0f;
            axisPosZ = 1f;
        }
        else if (z == -1) // move back
        {
            key = goBack;
            axisRotX = -1;
            axisRotZ = 0;
            axisPosX = 0f;
            axisPosZ = -1f;
        }

        float startX = transform.position.x;
        float startY = transform.position.y;
        float startZ = transform.position.z;

        // Both tables have 25 entries indexed by i; entry 0 is the start and entry 24 is one cell
        // over and one cell up, matching the snap at the end.
        float[] listValuesXZ = {0f, -0.057f, -0.113f, -0.149f, -0.185f, -0.196f, -0.207f, -0.196f, -0.185f, -0.149f, -0.113f, -0.057f, 0f, 0.072f, 0.145f, 0.23f, 0.316f, 0.408f, 0.5f, 0.591f, 0.682f, 0.769f, 0.856f, 0.928f, 1f};
        float[] listValuesY = {0f, 0.072f, 0.145f, 0.23f, 0.316f, 0.408f, 0.5f, 0.591f, 0.682f, 0.769f, 0.856f, 0.928f, 1f, 1.057f, 1.113f, 1.149f, 1.185f, 1.196f, 1.207f, 1.196f, 1.185f, 1.149f, 1.113f, 1.057f, 1f};
        bool keep_climbing = true;
        // i starts at 1, so releasing the key on the first frame drops it to 0 and cancels the
        // climb; held every frame, it takes 23 frames to reach 24.
        int i = 1;
        while(keep_climbing){
            if(Input.GetKey(key)){
                i += 1;
                // Tilt is 7.5 degrees per index and set absolutely rather than added, so 12 is 90
                // degrees and 24 is 180; releasing the key walks back down the same path one index
                // a frame.
                transform.rotation = Quaternion.Euler(7.5f * i * axisRotX, 0, 7.5f * i * axisRotZ);
                transform.position = new Vector3(startX + (listValuesXZ[i] * axisPosX), startY + listValuesY[i], startZ + (listValuesXZ[i] * axisPosZ));
            }else{
                i -= 1;
                transform.rotation = Quaternion.Euler(7.5f * i * axisRotX, 0, 7.5f * i * axisRotZ);
                transform.position = new Vector3(startX + (listValuesXZ[i] * axisPosX), startY + listValuesY[i], startZ + (listValuesXZ[i] * axisPosZ));
            }
            // The two ends are the only exits and i moves by one per frame, so indexing stays
            // inside the tables.
            if (i == 0){
                transform.rotation = Quaternion.identity;
                transform.position = new Vector3(startX, startY, startZ);
                keep_climbing = false;
            }
            else if (i == listValuesXZ.Length - 1)
            {
                transform.rotation = Quaternion.identity;
                transform.position = new Vector3(startX + axisPosX, startY + 1f, startZ + axisPosZ);
                keep_climbing = false;
            }
            yield return null;
        }

        soundListener.GetComponent<SoundController>().PlayRollSound();

        // Gravity is restored only here, so the cube floats if this coroutine is stopped before
        // finishing; it stays off when G turned gravity off meanwhile.
        GetComponent<Rigidbody>().useGravity = grav;
        yield return new WaitForSeconds(0.05f);
        isclimbing = false;
    }

    private void CheatMove(int x, int z)
    {
        // Moves the player object one cell from this object's position in a single frame, without
        // animation or sound.
        player.transform.position = new Vector3(transform.position.x + x, transform.position.y, transform.position.z + z);
    }
}
