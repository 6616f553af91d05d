using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Its player-add hook only looks up the object tagged PlayerClient.
/// </summary>
public class CreatePlayer : NetworkBehaviour {

    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    public virtual void OnServerAddPlayer(NetworkConnection conn, short playerControllerId) {
        GameObject obj = GameObject.FindGameObjectWithTag("PlayerClient");
    }
}
