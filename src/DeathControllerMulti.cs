/*
 * Plays the death sound, spawns the remains prefab at this object's position and rotation, and
 * deactivates the object named Player. LauchDestruction relies on Start having found both objects
 * by name first.
 */
using UnityEngine;

public class DeathControllerMulti : MonoBehaviour {
    private GameObject player;
    private AudioController audioController;

    public GameObject remains;

	// Use this for initialization
	void Start () {
        player = GameObject.Find("Player");
        audioController = GameObject.Find("AudioController").GetComponent<AudioController>();
    }
	
	public void LauchDestruction(){
        audioController.PlayDeathSound();
        Instantiate(remains, transform.position, transform.rotation);
        player.SetActive(false);
	}
}
