using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class ProjectileController : MonoBehaviour {
	GameObject player;
	bool killedPlayer;
	Scene currentScene;
	PlayerShapeController shapeController;
	public float travelTime = 3;

	// Use this for initialization
	void Start () {
		shapeController = GameObject.FindWithTag("LevelRules").GetComponent<PlayerShapeController>();
		currentScene = SceneManager.GetActiveScene();
		player = GameObject.FindWithTag("Player");
		killedPlayer = false;
		StartCoroutine(Destroy());
	}

	// Update is called once per frame
	void Update () {
		transform.Rotate(0, 0, 3);
	}


	/// <summary>
	/// The player is read from the shape controller because a shape change replaces the player
	/// object.
	/// </summary>
	void OnTriggerEnter (Collider collision) {
		if (collision.CompareTag("PlayerSkin")){
			player = shapeController.Player;
			// The death runs on the level rules, which stay until its reload; this projectile can
			// be destroyed before the death ends.
			shapeController.StartCoroutine(player.GetComponent<DeathController>().LauchDestruction());
			killedPlayer = true;
		}
		else if (collision.CompareTag("Wall") || collision.CompareTag("WallClimb") || collision.CompareTag("Floor")) {
			// After a kill, the projectile only hides itself, and the travelTime timer removes it
			// later.
			if (killedPlayer) {
				Disappear();
			}
			else{
				Destroy(gameObject);
			}
		}
	}

	void Disappear() {
		GetComponent<MeshRenderer>().enabled = false;
		transform.GetChild(0).gameObject.SetActive(false);
	}

	/// <summary>
	/// Removes the projectile travelTime seconds after Start, whatever it hit.
	/// </summary>
	IEnumerator Destroy() {
		yield return new WaitForSeconds(travelTime);
		Destroy(this.gameObject);
	}
}
