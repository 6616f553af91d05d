/*
 * Scales this trigger to the parent ShootingEnemyMulti's range and tells that enemy whom to shoot.
 * A Player entering sets shoot and player, staying keeps player current, and leaving clears both.
 */
using UnityEngine;

public class ShootingDetection : MonoBehaviour {

    Transform parentTransform;
    ShootingEnemyMulti mainScript;
    float range;

    // Use this for initialization
    void Start () {
        parentTransform = transform.parent;
        mainScript = parentTransform.gameObject.GetComponent<ShootingEnemyMulti>();
        range = mainScript.range;
       
        // Scale equals range on each axis: a range of 5 gives a scale of (5, 5, 5).
        transform.localScale = new Vector3(range, range, range);
    }
	
	// Update is called once per frame
	void Update () {

    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            mainScript.shoot = true;
            mainScript.player = other.gameObject;
        }

    }

    void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            mainScript.player = other.gameObject;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            mainScript.shoot = false;
            mainScript.player = null;
        }

    }
}
