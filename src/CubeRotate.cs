using UnityEngine;

public class CubeRotate : MonoBehaviour {
    public bool rotate;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if (rotate)
        {
            // Fixed two degrees per frame, so spin speed follows frame rate.
            transform.Rotate(new Vector3(0, 0, -2));
        }
	}
}
