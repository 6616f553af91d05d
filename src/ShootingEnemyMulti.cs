using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;

/// <summary>
/// Fires on a self-rescheduling Invoke loop started in Start; while shoot is true it also turns to
/// face the player each frame.
/// </summary>
public class ShootingEnemyMulti : NetworkBehaviour
{
    public float fireRate = 1f;
    public float bulletSpeed = 100f;
    public float travelTime = 10f;
    public float range = 10f;
    public GameObject player;
    public GameObject projectile;

    private Scene currentScene;
    private float dist;
    public bool rotate;
    public bool shoot;

	
    // Use this for initialization
	void Start () {
        currentScene = SceneManager.GetActiveScene();
        dist = 100f;
        
        shoot = false;

        // Starts the firing loop; each Shoot call schedules the next one fireRate seconds later.
        Shoot();
    }

    void Update()
    {
        // There is no target until a player enters the detection trigger, nor after it leaves.
        if (player == null) { return; }
        dist = Vector3.Distance(transform.position, player.transform.position);
        if (shoot) { transform.LookAt(player.transform); }
        
    }
    void Shoot()
    {
        // A projectile is spawned when shoot is true, or when shoot is false and rotate is false;
        // only shoot false with rotate true skips firing.
        if (shoot)
        {           
            GameObject newObject = Instantiate(projectile, transform.position, transform.rotation);
            newObject.GetComponent<Rigidbody>().AddForce(transform.forward * bulletSpeed);
            // Each projectile gets this enemy's travel time; the shared prefab is left as it is.
            newObject.GetComponent<ProjectileController>().travelTime = travelTime;
        }
        else if (!rotate)
        {
            GameObject newObject = Instantiate(projectile, transform.position, transform.rotation);
            newObject.GetComponent<Rigidbody>().AddForce(transform.forward * bulletSpeed);
            newObject.GetComponent<ProjectileController>().travelTime = travelTime;
        }
        // Rescheduled on every call, so the loop keeps running even when no projectile is spawned.
        Invoke("Shoot", fireRate);
    }
}
