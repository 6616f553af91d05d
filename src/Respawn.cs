using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Pressing O sends only the local player back to the object named "Spawn Point 1".
/// </summary>
public class Respawn : NetworkBehaviour {
	public GameObject player;
	private GameObject spawn;
	// Use this for initialization
	void Start () {
		// The scene must contain an object with exactly this name.
		spawn = GameObject.Find ("Spawn Point 1");
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKey (KeyCode.O) && isLocalPlayer) {
			transform.position = spawn.transform.position;
		}
	}

}
