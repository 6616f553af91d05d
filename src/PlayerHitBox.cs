using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

/// <summary>
/// Reloads the level for all clients when the player's hit box touches an enemy.
/// </summary>
public class PlayerHitBox : NetworkBehaviour {
    
    GameObject skin, levelRules;
    Scene currentScene;

    DetectorController detectorController;
    GravityController gravityController;
    AudioController audioController;
    NetworkManager nwManager;
    bool reloading;

    // Use this for initialization
    void Start () {
		currentScene = SceneManager.GetActiveScene();
		// Uses the global NetworkManager instance instead of a scene lookup by name.
		nwManager = NetworkManager.singleton;
	}
	
	// Update is called once per frame
	void Update () {
		
	}
    void OnTriggerStay(Collider other) {

		// Only the server reloads, and once, though the contact lasts several physics steps.
		if(isServer && !reloading && (other.CompareTag ("EnemyBody")||other.CompareTag("ShootingEnemy"))){
			reloading = true;
			nwManager.ServerChangeScene (currentScene.name);
		}
    }

	public override void OnStartLocalPlayer (){
		GetComponent<MeshRenderer> ().material.color = Color.green;
	}
}
