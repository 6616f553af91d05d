/*
 * Fires copies of a projectile prefab forward on a timer. In turret mode (rotate), it also turns
 * to face the player and fires only while the player is within range. Shoot schedules itself again
 * with Invoke on every call, so the single call from Start begins a loop that repeats every
 * fireRate seconds. The target is taken from PlayerShapeController.Player every frame.
 */
using UnityEngine;

public class ShootingEnemyController : MonoBehaviour {
    private GameObject player;
    public GameObject projectile;
    UnityEngine.SceneManagement.Scene currentScene;
    PlayerShapeController shapeController;
    private float dist;

    public float fireRate = 1.0f;
    public float bulletSpeed = 100.0f;
    public float travelTime = 10.0f;
    public float range = 10.0f;
    public bool rotate = false;

    // Use this for initialization
    void Start()
    {
        player = GameObject.FindWithTag("Player");
        shapeController = GameObject.FindWithTag("LevelRules").GetComponent<PlayerShapeController>();

        currentScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
        // dist starts at 100 because the first Shoot runs before any Update has measured the
        // player. A turret therefore skips its first shot unless range is at least 100.
        dist = 100;
        Shoot();
    }

    // Update is called once per frame
    void Update () {
        player = shapeController.Player;
        dist = Vector3.Distance(transform.position, player.transform.position);

        if (rotate && dist <= range)
        {
            transform.LookAt(player.transform);
        }
    }
    
    void Shoot()
    {
        // A turret fires only when in range, and a non-turret always fires. A turret that is out
        // of range fires nothing, but the loop still goes on.
        if (dist <= range && rotate)
        {
            var bullet = Instantiate(projectile, transform.position, transform.rotation);
            bullet.GetComponent<Rigidbody>().AddForce(transform.forward * bulletSpeed);
            // Each bullet gets this enemy's travel time; the shared prefab is left as it is.
            bullet.GetComponent<ProjectileController>().travelTime = travelTime;
        }
        else if (!rotate)
        {
            var bullet = Instantiate(projectile, transform.position, transform.rotation);
            bullet.GetComponent<Rigidbody>().AddForce(transform.forward * bulletSpeed);
            bullet.GetComponent<ProjectileController>().travelTime = travelTime;
        }
        // fireRate is read on every call, so a change takes effect from the next scheduled shot.
        Invoke("Shoot", fireRate);
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.CompareTag("Player"))
        {
            // player was last set in Update from the shape controller, so the destruction starts
            // on the current player object.
            StartCoroutine(player.GetComponent<DeathController>().LauchDestruction());
        }
    }
}
