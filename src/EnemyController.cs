/*
 * Patrols an object in a loop through the points array and kills the player on contact. Update
 * heads for the current point and advances only on exact arrival, which MoveTowards reaches by
 * landing on the target. A PlayerSkin collider entering the trigger starts the death coroutine of
 * the object the shape controller currently holds as Player.
 */
using UnityEngine;

public class EnemyController : MonoBehaviour
{
    private GameObject player;
    private LevelRulesController levelRulesController;
    private PlayerShapeController shapeController;
    public Transform[] points;
    public float speed;
    private int currentPoint;

    void Start()
    {
        var rules = GameObject.FindWithTag("LevelRules");
        levelRulesController = rules.GetComponent<LevelRulesController>();
        shapeController = rules.GetComponent<PlayerShapeController>();
        player = GameObject.FindWithTag("Player");
        currentPoint = 0;
    }

    void Update()
    {
        //Reset destination point
        if (transform.position == points[currentPoint].position)
        {
            // Modulo wraps the index, so three points are visited 0, 1, 2, 0.
            currentPoint = (currentPoint + 1) % points.Length;
        }
        //Move to destination
        transform.position = Vector3.MoveTowards(transform.position, points[currentPoint].position, speed * Time.deltaTime);
    }

    
    void OnTriggerEnter(Collider other)
    {
        //Player death
        if (other.CompareTag("PlayerSkin"))
        {
            //Update player
            player = shapeController.Player;
            //Launch player's death
            StartCoroutine(player.GetComponent<DeathController>().LauchDestruction());
        }
    }
}
