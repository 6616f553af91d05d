using UnityEngine;

public class FollowSinglePlayer : MonoBehaviour {
    GameObject singlePlayer;
	// Use this for initialization
	void Start () {
        singlePlayer = GameObject.Find("SinglePlayer");
    }
	
	// Update is called once per frame
	void Update () {
		// Tracks only the single-player label's height, keeping its own x and z.
		transform.position =  new Vector3(transform.position.x, singlePlayer.transform.position.y, transform.position.z);
    }
}
