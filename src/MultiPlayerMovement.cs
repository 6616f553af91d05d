/*
 * Moves a grid-stepping cube for the local player of a Unity networked game. Each frame Update
 * reads the keys, starts a roll, jump or climb coroutine, and snaps the cube to whole X and Z
 * coordinates while it is idle. Collision callbacks on named detector colliders set the free and
 * climb flags that MoveKeys checks, so a blocked side can start a climb instead of a roll.
 * MoveKeys sets ismoving or isclimbing before starting a coroutine, and the coroutine clears the
 * flag at its end, so only one motion runs at a time. UpdateKeys must run after cameraPosition
 * changes so the four direction keys match the view.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;

public class MultiPlayerMovement : NetworkBehaviour {

	/// <summary>
	/// Set when a roll, jump or instant step begins. Move and Jump clear it at their end; with
	/// gravity off, Update clears it on the next frame.
	/// </summary>
	public bool ismoving;
	/// <summary>
	/// While true, Update freezes the Rigidbody's rotation and MoveKeys refuses new moves.
	/// </summary>
	public bool isfalling;
	public bool isclimbing;
	public bool cameraRotates;
	/// <summary>
	/// When true, Update skips the idle snapping done by UpdatePosition.
	/// </summary>
	public bool platform;
	/// <summary>
	/// Set by OnCollisionStay from the *ClimbDetector colliders and cleared on exit. MoveKeys reads
	/// them only when the matching free flag is false.
	/// </summary>
	private bool climbRight;
	private bool climbLeft;
	private bool climbForward;
	private bool climbBack;

	
	/// <summary>
	/// Cleared when a gravity roll starts and set again when Move finishes.
	/// </summary>
	public bool cameraFollow = true;

	private GameObject player;

	/// <summary>
	/// Tracks Rigidbody.useGravity as toggled by G. When false, direction keys call CheatMove
	/// instead of rolling, and Climb restores gravity from this value.
	/// </summary>
	private bool grav = true;

	public float yStart = 0.5f;

	/// <summary>
	/// True when no detector blocks that side. A collider named LeftDetector clears freeRight,
	/// RightDetector clears freeLeft, ForwardDetector clears freeBack and BackDetector clears
	/// freeForward.
	/// </summary>
	public bool freeRight = true;
	public bool freeLeft = true;
	public bool freeForward = true;
	public bool freeBack = true;
	/// <summary>
	/// These start as the XplusZmin layout; UpdateKeys rewrites them, and MoveKeys, Jump and Climb
	/// read them.
	/// </summary>
	private KeyCode goRight = KeyCode.D;
	private KeyCode goLeft = KeyCode.Q;
	private KeyCode goForward = KeyCode.Z;
	private KeyCode goBack = KeyCode.S;
	

	
	/// <summary>
	/// sprintspeed is the pause after each of the seven sprint steps and normalspeed the pause
	/// after each of the thirteen normal steps.
	/// </summary>
	public float sprintspeed = 0.008f;
	public float normalspeed = 0.01f;
	public CameraPosition cameraPosition;
	
	/// <summary>
	/// Each value turns the key layout one quarter turn in UpdateKeys. For example, D means right
	/// under XplusZmin but forward under XplusZplus.
	/// </summary>
	public enum CameraPosition
	{
		XplusZmin,
		XplusZplus,
		XminZplus,
		XminZmin
	}
	
	// Use this for initialization
	void Start () {
		// Caches this object; the rest of the class uses both player.transform and transform for
		// the same cube.
		player = gameObject;
	}

	// Update is called once per frame
	void Update () {

		// Only the owning client's copy reads input or snaps position; remote copies of this
		// behaviour do nothing per frame.
		if (isLocalPlayer) {
		// With gravity off, all motion flags are cleared and every side is freed each frame.
		// OnCollisionStay sets the flags again while contact lasts, and instant steps never leave
		// ismoving set.
		if (grav == false) {
			ismoving = false;
			isclimbing = false;
			isfalling = false;
			freeBack = true;
			freeForward = true;
			freeRight = true;
			freeLeft = true;
		}
		
		if (isfalling == true) {
			player.GetComponent<Rigidbody>().freezeRotation = true;
		} else {
			player.GetComponent<Rigidbody>().freezeRotation = false;
		}
		
		if (platform == false)
		{
			// UpdatePosition itself checks the motion flags, so passing false only snaps while the
			// cube is idle.
			UpdatePosition(false);
		}
		
		transform.localScale = new Vector3 (transform.localScale.x, transform.localScale.y, transform.localScale.z);
		MoveKeys ();
		
		// Reset runs after MoveKeys. In a frame where a move has just started, ismoving is already
		// true and R is ignored.
		Reset();
		}
	}

	
	/// <summary>
	/// Runs every physics step while touching, so blocking flags are re-asserted even after the
	/// gravity-off block in Update freed them.
	/// </summary>
	void OnCollisionStay (Collision collision) {
		
		if (collision.collider.name == "LeftDetector" | collision.collider.name == "LeftClimbDetector")
		{
			freeRight = false;
			
			if (collision.collider.name == "LeftClimbDetector")
			{
				climbRight = true;
			}
		}
		
		if (collision.collider.name == "RightDetector" | collision.collider.name == "RightClimbDetector")
		{
			freeLeft = false;
			
			if (collision.collider.name == "RightClimbDetector")
			{
				climbLeft = true;
			}
		}
		
		if (collision.collider.name == "ForwardDetector" | collision.collider.name == "ForwardClimbDetector")
		{
			freeBack = false;
			
			if (collision.collider.name == "ForwardClimbDetector")
			{
				climbBack = true;
			}
		}
		
		if (collision.collider.name == "BackDetector" | collision.collider.name == "BackClimbDetector")
		{
			freeForward = false;
			
			if (collision.collider.name == "BackClimbDetector")
			{
				climbForward = true;
			}
		}
	}
	
	/// <summary>
	/// Reverses the mapping from OnCollisionStay. Climb flags drop only when the climb variant of a
	/// detector is left.
	/// </summary>
	void OnCollisionExit (Collision collision) {
	
		if (collision.collider.name == "LeftDetector" | collision.collider.name == "LeftClimbDetector")
		{
			freeRight = true;
			
			if (collision.collider.name == "LeftClimbDetector")
			{
				climbRight = false;
			}
		}
		
		if (collision.collider.name == "RightDetector" | collision.collider.name == "RightClimbDetector")
		{
			freeLeft = true;
			
			if (collision.collider.name == "RightClimbDetector")
			{
				climbLeft = false;
			}
		}
		
		if (collision.collider.name == "ForwardDetector" | collision.collider.name == "ForwardClimbDetector")
		{
			freeBack = true;
			
			if (collision.collider.name == "ForwardClimbDetector")
			{
				climbBack = false;
			}
		}
		
		if (collision.collider.name == "BackDetector" | collision.collider.name == "BackClimbDetector")
		{
			freeForward = true;
			
			if (collision.collider.name == "BackClimbDetector")
			{
				climbForward = false;
			}
		}
	}

	/// <summary>
	/// R only resets while no roll or climb is running, so a Move or Climb coroutine cannot later
	/// overwrite the reset position.
	/// </summary>
	private void Reset () {
		// GetKey, not GetKeyDown, so holding R keeps resetting every idle frame.
		bool reset = Input.GetKey (KeyCode.R);
		if (reset & ismoving == false & isclimbing == false)
		{
			transform.rotation = Quaternion.identity;
			transform.position = new Vector3 (0, 0.52f, 0);
		}
	}
	
	private void MoveKeys(){

		// A direction counts only when its key is the sole one of the four held. Pressing D and Z
		// together moves nothing.
		bool Right = Input.GetKey (goRight) & !Input.GetKey(goLeft) & !Input.GetKey(goForward) & !Input.GetKey(goBack);
		bool Left = Input.GetKey (goLeft) & !Input.GetKey(goRight) & !Input.GetKey(goForward) & !Input.GetKey(goBack);
		bool Forward = Input.GetKey (goForward) & !Input.GetKey(goLeft) & !Input.GetKey(goRight) & !Input.GetKey(goBack);
		bool Back = Input.GetKey (goBack) & !Input.GetKey(goLeft) & !Input.GetKey(goForward) & !Input.GetKey(goRight);
		// GetKeyDown toggles once per press, and the toggle ignores allowMove, so gravity can flip
		// in the middle of a roll or climb.
		bool GravityTurn = Input.GetKeyDown(KeyCode.G);
		bool JumpPressed = Input.GetKeyDown (KeyCode.Space);
		bool Shift = Input.GetKey (KeyCode.LeftShift);
		// Any running move, fall, climb or camera rotation blocks new input. A jump clears
		// allowMove once started, so no roll or climb starts in the same call; the four directions
		// exclude each other.
		bool allowMove = !ismoving && !isfalling && !isclimbing && !cameraRotates;

		if (GravityTurn) {
			Rigidbody rb = player.GetComponent<Rigidbody>();
			if (grav == true)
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


		// The jump is checked first, so a Space press in the same frame as a direction key wins.
		if (JumpPressed & allowMove)
		{
			ismoving = true;
			yStart = transform.position.y;
			StartCoroutine (Jump (0.03f, 0.2f, 0.08f));
			allowMove = false;
		}
		
		// A free side rolls. Otherwise a climb flag starts Climb, so with freeRight false and
		// climbRight true, pressing right calls Climb(1, 0). With both false, nothing happens.
		if (Right & freeRight & allowMove)
		{
			ismoving = true;
			yStart = transform.position.y;
			// With gravity on the step is animated over several waits; with gravity off it is
			// applied at once.
			if (grav == true){
				cameraFollow = false;
				StartCoroutine (Move(1, 0, Shift));
			} else {
				CheatMove(1, 0);
			}
		} else if (Right & climbRight & allowMove)
		{
			isclimbing = true;
			StartCoroutine (Climb(1, 0));
		}
		
		// Only one of Right, Left, Forward and Back can be true, so at most one of these branches
		// fires even though allowMove is not cleared.
		if (Left & freeLeft & allowMove)
		{
			ismoving = true;
			yStart = transform.position.y;
			if (grav == true){
				cameraFollow = false;
				StartCoroutine (Move(-1, 0, Shift));
			} else {
				CheatMove(-1, 0);
			}
		} else if (Left & climbLeft & allowMove)
		{
			isclimbing = true;
			StartCoroutine (Climb(-1, 0));
		}
		
		if (Forward & freeForward & allowMove)
		{
			ismoving = true;
			yStart = transform.position.y;
			if (grav == true){
				cameraFollow = false;
				StartCoroutine (Move(0, 1, Shift));
			} else {
				CheatMove(0, 1);
			}
		} else if (Forward & climbForward & allowMove)
		{
			isclimbing = true;
			StartCoroutine (Climb(0, 1));
		}
		
		if (Back & freeBack & allowMove)
		{
			ismoving = true;
			yStart = transform.position.y;
			if (grav == true){
				cameraFollow = false;
				StartCoroutine (Move(0, -1, Shift));
			} else {
				CheatMove(0, -1);
			}
		} else if (Back & climbBack & allowMove)
		{
			isclimbing = true;
			StartCoroutine (Climb(0, -1));
		}
		
	}

	/// <summary>
	/// Every CameraPosition value has a branch. Each layout is the previous one turned a quarter:
	/// the key that meant right now means forward, and so on.
	/// </summary>
	public void UpdateKeys () {
		if (cameraPosition == CameraPosition.XplusZmin)
			{
				goForward = KeyCode.Z;
				goLeft = KeyCode.Q;
				goBack = KeyCode.S;
				goRight = KeyCode.D;
			} else if (cameraPosition == CameraPosition.XplusZplus)
			{
				goForward = KeyCode.D;
				goLeft = KeyCode.Z;
				goBack = KeyCode.Q;
				goRight = KeyCode.S;
			} else if (cameraPosition == CameraPosition.XminZplus)
			{
				goForward = KeyCode.S;
				goLeft = KeyCode.D;
				goBack = KeyCode.Z;
				goRight = KeyCode.Q;
			} else if (cameraPosition == CameraPosition.XminZmin)
			{
				goForward = KeyCode.Q;
				goLeft = KeyCode.S;
				goBack = KeyCode.D;
				goRight = KeyCode.Z;
			}
	}
	
	
	//Update current position coords to closest full values
	void UpdatePosition(bool force){
		// force skips the idle check and snaps even during a motion. Update only passes false.
		if (force == true)
		{
			float xPos = transform.position.x;
			float yPos = transform.position.y;
			float zPos = transform.position.z;
			
			xPos = Mathf.Round(xPos);
			yPos = Mathf.Round(yPos);
			zPos = Mathf.Round(zPos);
			
			// Only X and Z are written rounded; Y stays as it is. Mathf.Round sends halves to the
			// even integer, so 2.5 becomes 2 and 3.5 becomes 4.
			transform.position = new Vector3 (xPos, transform.position.y, zPos);
			
			transform.rotation = Quaternion.identity;
		}
		
		// When idle this runs every frame, so drift such as x = 3.02 becomes 3 and any tilt from
		// physics is cleared.
		if (ismoving == false && isfalling == false && isclimbing == false){
			
			float xPos = transform.position.x;
			float yPos = transform.position.y;
			float zPos = transform.position.z;
			
			xPos = Mathf.Round(xPos);
			yPos = Mathf.Round(yPos);
			zPos = Mathf.Round(zPos);
			
			transform.position = new Vector3 (xPos, transform.position.y, zPos);
			
			transform.rotation = Quaternion.identity;
			
		}
		
	}
	
	//Waits for the given number of frames
	IEnumerator WaitForFrames(int frameCount) {
		// Each null yield resumes on the next frame; a count of zero or less ends at once.
		while (frameCount > 0) {
			frameCount--;
			yield return null;
		}
	}


	/// <summary>
	/// x and z are each -1, 0 or 1, with exactly one nonzero when MoveKeys calls this.
	/// </summary>
	IEnumerator Move(int x, int z, bool sprint){
		
		// The start is saved so the last step can place the cube exactly at start + (x, 0, z),
		// discarding rounding in the per-step offsets.
		float xpos = transform.position.x;
		float ypos = transform.position.y;
		float zpos = transform.position.z;
		
		// Starting from identity makes the local-space Rotate calls below turn about the world
		// axes at first.
		transform.rotation = Quaternion.identity;

		if (sprint == true)
				{
					// Six 15° turns add up to 90°. The horizontal steps sum to
					// 0.167+0.166+0.170+0.166+0.166+0.165 = 1.000, and the lifts
					// +0.12+0.07+0.02−0.02−0.07−0.12 sum to 0.
					transform.Rotate (15 * z, 0, -15 * x);
					transform.position = new Vector3(transform.position.x + (0.167f * x), transform.position.y + 0.12f, transform.position.z + (0.167f * z));
					// WaitForSeconds resumes no earlier than the next frame, so each step lasts at
					// least one frame however small sprintspeed is.
					yield return new WaitForSeconds (sprintspeed);
					transform.Rotate (15 * z, 0, -15 * x);
					transform.position = new Vector3(transform.position.x + (0.166f * x), transform.position.y + 0.07f, transform.position.z + (0.166f * z));
					yield return new WaitForSeconds (sprintspeed);
					transform.Rotate (15 * z, 0, -15 * x);
					transform.position = new Vector3(transform.position.x + (0.170f * x), transform.position.y + 0.02f, transform.position.z + (0.166f * z));
					yield return new WaitForSeconds (sprintspeed);
					transform.Rotate (15 * z, 0, -15 * x);
					transform.position = new Vector3(transform.position.x + (0.166f * x), transform.position.y - 0.02f, transform.position.z + (0.166f * z));
					yield return new WaitForSeconds (sprintspeed);
					transform.Rotate (15 * z, 0, -15 * x);
					transform.position = new Vector3(transform.position.x + (0.166f * x), transform.position.y - 0.07f, transform.position.z + (0.166f * z));
					yield return new WaitForSeconds (sprintspeed);
					transform.Rotate (15 * z, 0, -15 * x);
					transform.position = new Vector3(transform.position.x + (0.165f * x), transform.position.y - 0.12f, transform.position.z + (0.165f * z));
					yield return new WaitForSeconds (sprintspeed);
					transform.rotation = Quaternion.identity;
					transform.position = new Vector3 (xpos + x, ypos, zpos + z);
					yield return new WaitForSeconds (sprintspeed);
				}
				else
				{
					// Twelve 7.5° turns make 90°. The X steps sum to ten of 0.083 plus two of
					// 0.085 = 1.000, and the heights rise by 0.21 and fall by 0.21.
					transform.Rotate (7.5f * z, 0, -7.5f * x);
					transform.position = new Vector3(transform.position.x + (0.083f * x), transform.position.y + 0.06f, transform.position.z + (0.084f * z));
					yield return new WaitForSeconds (normalspeed);
					transform.Rotate (7.5f * z, 0, -7.5f * x);
					transform.position = new Vector3(transform.position.x + (0.083f * x), transform.position.y + 0.06f, transform.position.z + (0.083f * z));
					yield return new WaitForSeconds (normalspeed);
					transform.Rotate (7.5f * z, 0, -7.5f * x);
					transform.position = new Vector3(transform.position.x + (0.083f * x), transform.position.y + 0.04f, transform.position.z + (0.083f * z));
					yield return new WaitForSeconds (normalspeed);
					transform.Rotate (7.5f * z, 0, -7.5f * x);
					transform.position = new Vector3(transform.position.x + (0.083f * x), transform.position.y + 0.03f, transform.position.z + (0.083f * z));
					yield return new WaitForSeconds (normalspeed);
					transform.Rotate (7.5f * z, 0, -7.5f * x);
					transform.position = new Vector3(transform.position.x + (0.085f * x), transform.position.y + 0.01f, transform.position.z + (0.083f * z));
					yield return new WaitForSeconds (normalspeed);
					transform.Rotate (7.5f * z, 0, -7.5f * x);
					transform.position = new Vector3(transform.position.x + (0.085f * x), transform.position.y + 0.01f, transform.position.z + (0.083f * z));
					yield return new WaitForSeconds (normalspeed);
					transform.Rotate (7.5f * z, 0, -7.5f * x);
					transform.position = new Vector3(transform.position.x + (0.083f * x), transform.position.y - 0.01f, transform.position.z + (0.083f * z));
					yield return new WaitForSeconds (normalspeed);
					transform.Rotate (7.5f * z, 0, -7.5f * x);
					transform.position = new Vector3(transform.position.x + (0.083f * x), transform.position.y - 0.01f, transform.position.z + (0.083f * z));
					yield return new WaitForSeconds (normalspeed);
					transform.Rotate (7.5f * z, 0, -7.5f * x);
					transform.position = new Vector3(transform.position.x + (0.083f * x), transform.position.y - 0.04f, transform.position.z + (0.083f * z));
					yield return new WaitForSeconds (normalspeed);
					transform.Rotate (7.5f * z, 0, -7.5f * x);
					transform.position = new Vector3(transform.position.x + (0.083f * x), transform.position.y - 0.03f, transform.position.z + (0.083f * z));
					yield return new WaitForSeconds (normalspeed);
					transform.Rotate (7.5f * z, 0, -7.5f * x);
					transform.position = new Vector3(transform.position.x + (0.083f * x), transform.position.y - 0.06f, transform.position.z + (0.084f * z));
					yield return new WaitForSeconds (normalspeed);
					transform.Rotate (7.5f * z, 0, -7.5f * x);
					transform.position = new Vector3(transform.position.x + (0.083f * x), transform.position.y - 0.06f, transform.position.z + (0.083f * z));
					yield return new WaitForSeconds (normalspeed);
					transform.rotation = Quaternion.identity;
					transform.position = new Vector3 (xpos + x, ypos, zpos + z);
					yield return new WaitForSeconds (normalspeed);
				}
		
		// Cleared only after the final wait, so the snapped pose is shown before a new move can
		// start.
		ismoving = false;
		cameraFollow = true;
	}
	
	
	/// <summary>
	/// MoveKeys passes speed 0.03 and height 0.2; shrink is not read here.
	/// </summary>
	IEnumerator Jump(float speed, float height, float shrink){
		
		// Together with the next loop this raises the cube ten times by height: 10 × 0.2 = 2
		// units, one step per wait.
		for (int i = 0; i < 5; i++)
		{
			transform.position = new Vector3(transform.position.x, transform.position.y + height, transform.position.z);
			yield return new WaitForSeconds (speed);
		}
		
		for (int i = 0; i < 5; i++)
		{
			transform.position = new Vector3(transform.position.x, transform.position.y + height, transform.position.z);
			yield return new WaitForSeconds (speed);
		}

		// At the top, a single held direction key on a free side shifts the cube one whole unit.
		// It uses the same one-key rule as MoveKeys and the key layout current at that moment.
		if (Input.GetKey (goRight) & !Input.GetKey(goLeft) & !Input.GetKey(goForward) & !Input.GetKey(goBack) & freeRight)
		{
			transform.position = new Vector3 (transform.position.x + 1, transform.position.y, transform.position.z);
		}
		if (Input.GetKey (goLeft) & !Input.GetKey(goRight) & !Input.GetKey(goForward) & !Input.GetKey(goBack) & freeLeft)
		{
			transform.position = new Vector3 (transform.position.x - 1, transform.position.y, transform.position.z);
		}
		if (Input.GetKey (goForward) & !Input.GetKey(goLeft) & !Input.GetKey(goRight) & !Input.GetKey(goBack) & freeForward)
		{
			transform.position = new Vector3 (transform.position.x, transform.position.y, transform.position.z + 1);
		}
		if (Input.GetKey (goBack) & !Input.GetKey(goLeft) & !Input.GetKey(goForward) & !Input.GetKey(goRight) & freeBack)
		{
			transform.position = new Vector3 (transform.position.x, transform.position.y, transform.position.z - 1);
		}
		
		// Five waits, one more wait and 0.2 s: at least 6 × 0.03 + 0.2 = 0.38 s before ismoving
		// clears and input is accepted again.
		for (int i = 0; i < 5; i ++)
		{
			yield return new WaitForSeconds (speed);
		}
		
		yield return new WaitForSeconds (speed);
		
		yield return new WaitForSeconds (0.2f);
		
		ismoving = false;
	}
	
	IEnumerator Climb(int x, int z){
		
			// Gravity is off while the scripted path runs so physics does not pull the cube off
			// the curve. It is turned back on after the loop whichever end was reached, unless G
			// turned it off meanwhile.
			GetComponent<Rigidbody>().useGravity = false;
		
			// If both x and z were 0, every axis stays 0 and the cube only rises and falls in
			// place. MoveKeys always passes one nonzero value.
			KeyCode key = goForward;
			float axisRotX = 0;
			float axisRotZ = 0;
			float axisPosX = 0;
			float axisPosZ = 0;
			
			if (x == 1){
				key = goRight;
				axisRotX = 0;
				axisRotZ = -1;
				axisPosX = 1;
				axisPosZ = 0;
			} else if (x == -1){
				key = goLeft;
				axisRotX = 0;
				axisRotZ = 1;
				axisPosX = -1;
				axisPosZ = 0;
			} else if (z == 1){
				key = goForward;
				axisRotX = 1;
				axisRotZ = 0;
				axisPosX = 0;
				axisPosZ = 1;
			} else if (z == -1){
				key = goBack;
				axisRotX = -1;
				axisRotZ = 0;
				axisPosX = 0;
				axisPosZ = -1;
			}
			
			float startX = transform.position.x;
			float startY = transform.position.y;
			float startZ = transform.position.z;
			
			// Both tables have 25 entries indexed by i. At i = 12 the offset is (0, 1), directly
			// above the start with a 90° tilt; at i = 24 it is (1, 1) along the chosen axis with
			// 180°.
			float[] listValuesXZ = {0.0f, -0.057f, -0.113f, -0.149f, -0.185f, -0.196f, -0.207f, -0.196f, -0.185f, -0.149f, -0.113f, -0.057f, 0, 0.072f, 0.145f, 0.23f, 0.316f, 0.408f, 0.5f, 0.591f, 0.682f, 0.769f, 0.856f, 0.928f, 1}; 
									   //0   1   2     3    4     5     6     7     8     9     10    11   12  13   14   15    16   17   18  19     20  21    22   23     24
			float[] listValuesY = {0.0f, 0.072f, 0.145f, 0.23f, 0.316f, 0.408f, 0.5f, 0.591f, 0.682f, 0.769f, 0.856f, 0.928f, 1,   1.057f, 1.113f, 1.149f, 1.185f, 1.196f, 1.207f, 1.196f, 1.185f, 1.149f, 1.113f, 1.057f, 1}; 
									   //0   1   2    3     4    5     6    7     8     9     10   11    12  13    14    15    16    17    18    19    20    21    22   23    24	
			
			bool keep_climbing = true;
			// Starting at 1 means releasing the key in the first frame drops i to 0 and ends the
			// climb back at the start. Holding the key the whole time takes 23 frames, i = 2 to
			// 24.
			int i = 1; 
			while (keep_climbing)
			{
				// Holding the key advances one table entry per frame and releasing steps back one,
				// so a climb can be reversed partway through.
				if (Input.GetKey(key))
				{
					i++;
					// The tilt is 7.5° per index, about X for forward and back and about Z for
					// right and left, with the sign from axisRot.
					transform.rotation = Quaternion.Euler(7.5f * i * axisRotX, 0, 7.5f * i * axisRotZ);
					transform.position = new Vector3(startX + (listValuesXZ[i] * axisPosX), startY + listValuesY[i], startZ + (listValuesXZ[i] * axisPosZ));
				} else
				{
					i--;
					transform.rotation = Quaternion.Euler(7.5f * i * axisRotX, 0, 7.5f * i * axisRotZ);
					transform.position = new Vector3(startX + (listValuesXZ[i] * axisPosX), startY + listValuesY[i], startZ + (listValuesXZ[i] * axisPosZ));
				}
				
				// The loop ends as soon as i reaches 0 or 24, so the index stays within the
				// tables. Either end snaps to an exact pose: the start, or one unit across and one
				// up.
				if (i == 0)
				{
					transform.rotation = Quaternion.identity;
					transform.position = new Vector3(startX, startY, startZ);
					keep_climbing = false;
				} else if (i == listValuesXZ.Length - 1)
				{
					transform.rotation = Quaternion.identity;
					transform.position = new Vector3(startX + axisPosX, startY + 1, startZ + axisPosZ);
					keep_climbing = false;
				}
				
				yield return null;
			}
			
			GetComponent<Rigidbody>().useGravity = grav;
			
			// A 0.05 s pause passes before isclimbing clears and MoveKeys accepts input again.
			yield return new WaitForSeconds (0.05f);
			
			isclimbing = false;

	}
	
	void CheatMove(int x, int z){
		// Moves this cube one step from its position, in one instant step.
		player.transform.position = new Vector3 (transform.position.x + x, transform.position.y, transform.position.z + z);
	}
	
	public override void OnStartLocalPlayer() {
        // Only the owning client runs this, so each player sees their own cube in green.
        GetComponent<MeshRenderer>().material.color = Color.green;
    }

	//If player collides with enemy body part, reverts player to the origin
	void OnTriggerEnter(Collider other) {
			// This check has no isLocalPlayer test, so it runs on every copy that gets the
			// trigger. It moves the cube to the origin but leaves rotation unchanged.
			if(other.CompareTag("EnemyBody"))
			{
				player.transform.position = new Vector3(0,0,0);
			}
		}
		

	/// <summary>
	/// Writes nothing and reports no change, so this behaviour sends none of its fields over the
	/// network.
	/// </summary>
	public override bool OnSerialize(NetworkWriter writer, bool forceAll) {
		return false;
    }

	/// <summary>
	/// Reads nothing, matching the empty OnSerialize.
	/// </summary>
	public override void OnDeserialize(NetworkReader reader, bool initialState) {
	}
	
}
