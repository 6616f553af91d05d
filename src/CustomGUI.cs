using UnityEngine;

/// <summary>
/// Has empty Start and Update, so it adds no behaviour of its own.
/// </summary>
public class CustomGUI : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
