/*
 * Owns the current player object and swaps it between the cube and sphere prefabs. Awake finds the
 * object named Player and infers its shape from its collider type. ChangeShape destroys it and
 * spawns the other prefab at the same position, and other scripts read Player to reach the live
 * instance.
 */
using UnityEngine;

public class PlayerShapeController : MonoBehaviour {
	GameObject player;
	public GameObject Player {
		get {
			return player;
		}
	}
    public enum Shape { Cube = 1, Sphere = -1 };
    public Shape currentShape;
    public GameObject cube;
    public GameObject sphere;

	// Use this for initialization
	void Awake () {
        player = GameObject.Find("Player");
        if (player.GetComponent<Collider>().GetType() == typeof(BoxCollider)) {
            currentShape = Shape.Cube;
        } else if (player.GetComponent<Collider>().GetType() == typeof(SphereCollider)) {
            currentShape = Shape.Sphere;
        }
    }

    public void ChangeShape() {
        Vector3 pos = player.transform.position;
        Destroy(player);
		if (currentShape == Shape.Cube) {
			player = Instantiate(sphere);
			currentShape = Shape.Sphere;
		}
		else if (currentShape == Shape.Sphere) {
			player = Instantiate(cube);
            currentShape = Shape.Cube;
        }
		// Instantiate names the copy with a (Clone) suffix, so the name is reset for scripts that
		// find the player by name.
		player.name = "Player";
		player.transform.position = pos;
		player.GetComponent<KeyController>().UpdateKeys();
	}
}
