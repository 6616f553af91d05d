using UnityEngine;
using System.Collections;
using UnityEngine.Networking;

/// <summary>
/// Level-select pad. When a player skin enters it, the server switches everyone to level after 0.15
/// s.
/// </summary>
public class LevelSelectMulti : NetworkBehaviour {

    private LevelRulesController levelRulesController;
    
	public string level;

    private GameObject nwManagerObj;
    private NetworkManager nwManager;

    public GameObject player;

    private bool loading;

    // Use this for initialization
    void Start () {
        levelRulesController = GameObject.FindGameObjectWithTag("LevelRules").GetComponent<LevelRulesController>();
        print(this);

        nwManagerObj = GameObject.Find("NetworkManager");
        nwManager = nwManagerObj.GetComponent<NetworkManager>();
    }

    void OnTriggerEnter(Collider other) {
        // Checks the PlayerSkin tag, whereas the exit checks the collider named DetectorYN. Only
        // the server changes the scene, and only for the first player in.
        if(isServer && !loading && other.CompareTag("PlayerSkin")){
            loading = true;
            StartCoroutine(LoadLevel());
        }
    }

    IEnumerator LoadLevel(){
        yield return new WaitForSeconds(0.15f);
        nwManager.ServerChangeScene(level);
    }
}
