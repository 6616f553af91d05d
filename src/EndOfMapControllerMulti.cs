/*
 * Any object tagged Player that collides with this one is stood upright and put back at (0, 1, 0).
 */
using UnityEngine;

public class EndOfMapControllerMulti : MonoBehaviour {
    private LevelRulesController levelRulesController;

    // Use this for initialization
    void Start () {
        levelRulesController = GameObject.FindWithTag("LevelRules").GetComponent<LevelRulesController>();
    }
	
	private void OnCollisionEnter(Collision other) {
	    if(other.gameObject.tag == "Player"){
	        other.transform.rotation = Quaternion.identity;
	        other.transform.position = new Vector3(0,1,0);
	    }    
    }
}
