/*
 * Shows a floating help text that faces the main camera and bobs between points 0.5 above and 0.5
 * below its start position. The text begins at zero scale. An object tagged PlayerSkin entering
 * this trigger grows it back to its original scale in 50 steps, and leaving shrinks it by the same
 * steps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HelpScript : MonoBehaviour {

	public GameObject text;

	private GameObject camera;
	private int frames;

	private float x;
	private float y;
	private float z;

	public float speed = 0.4f;

	private Vector3 up;
	private Vector3 down;
	private Vector3 target;

	// Use this for initialization
	void Start () {
		
		camera = GameObject.Find ("Main Camera");
		frames = 50;

		// The increment per step is the original scale divided by frames: a scale of 2 grows by
		// 0.04 per step, reaching 2 after 50 steps.
		x = text.transform.localScale.x/frames;
		y = text.transform.localScale.y/frames;
		z = text.transform.localScale.z/frames;

		text.transform.localScale = new Vector3 (0f, 0f, 0f);

		up = new Vector3 (text.transform.position.x, text.transform.position.y + 0.5f, text.transform.position.z);
		down = new Vector3 (text.transform.position.x, text.transform.position.y - 0.5f, text.transform.position.z);

		target = up;
	}
	
	// Update is called once per frame
	void Update () {

		// Exact equality works because MoveTowards lands exactly on the target once it is within
		// one step, which flips the direction.
		if (text.transform.position == up) {
			target = down;
		
		} else if (text.transform.position == down) {
			target = up;
		}

		text.transform.LookAt (camera.transform);

		text.transform.position = Vector3.MoveTowards (text.transform.position, target, speed * Time.deltaTime);

	}

	void OnTriggerEnter(Collider other){
		if(other.CompareTag("PlayerSkin")){
			StartCoroutine (Big ());

		}
	}

	void OnTriggerExit(Collider other){
		if(other.CompareTag("PlayerSkin")){
			StartCoroutine (Small ());
		}
	}

	void rotate180(){
		text.transform.Rotate (new Vector3 (180, 0, 0));
	}


	IEnumerator Small(){
		for(int i = 0; i<frames; i++){
			text.transform.localScale = new Vector3 (text.transform.localScale.x - x, 
				text.transform.localScale.y - y, 
				text.transform.localScale.z - z);
			
			// WaitForSeconds resumes at most once per frame, so each grow or shrink takes at least
			// 50 frames.
			yield return new WaitForSeconds (0.01f);
		}
	}

	IEnumerator Big(){
		for(int i = 0; i<frames; i++){
			text.transform.localScale = new Vector3 (text.transform.localScale.x + x, 
				text.transform.localScale.y + y, 
				text.transform.localScale.z + z);

			yield return new WaitForSeconds (0.01f);
		}
	}
}
