/*
 * Draws an immediate-mode menu. It either starts a legacy Unity network server on port 25000 for
 * 32 connections without NAT, or connects to the IP typed in. Either click sets hosted and hides
 * both controls.
 */
using UnityEngine;
using UnityEngine.Networking;

public class Server : MonoBehaviour {
	bool hosted = false;
	string serverIP = "Enter IP here";

	// Use this for initialization
	void Start () {
		
	}

	// Update is called once per frame
	void Update () {
		
	}
	
	void OnGUI(){
		if (!hosted) {
			if (GUI.Button(new Rect(10,70,200,30),"Host a server"))
			{
				Debug.Log("Clicked Host");
				Network.InitializeServer(32, 25000, false);
				Debug.Log("Running as a server");
				hosted = true;
			}
		}
		if (!hosted) {
			serverIP = GUI.TextField(new Rect(10,170,200,30), serverIP);
			if (GUI.Button(new Rect(10,140,200,30),"Connect to a server"))
			{
				Debug.Log("Clicked Connect");
				Network.Connect(serverIP, 25000);
				Debug.Log("Running as a server");
				hosted = true;
			}
		}
	}

}
