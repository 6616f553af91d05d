/*
 * Moves a platform along the positions in points, starting at the first and targeting the second.
 * Update picks a mode from keepMoving, onDetection and detected: steady travel, travel that waits
 * for the player's first touch, a one-way run that stops at the last point, or a loop that
 * advances on arrival. With keepMoving, ChangeTarget swaps targets on a resetTime timer rather
 * than on arrival. A player skin entering the trigger is parented through an empty object so it
 * rides along, and it is released on exit.
 */
using UnityEngine;
using System.Collections;

public class MovingPlatformController : MonoBehaviour {

    public Transform[] points;
    GameObject player;
    GameObject empty;
    PlayerShapeController shapeController;
    public bool onDetection;
    public bool keepMoving;
    bool detected;

    public float speed;
    int currentPoint;
    public float resetTime = 4;

    // Use this for initialization
    void Start () {
        shapeController = GameObject.FindWithTag("LevelRules").GetComponent<PlayerShapeController>();
        transform.position = points[0].position;
        // points needs at least two entries, since index 1 is the first target.
        currentPoint = 1;
        player = GameObject.FindWithTag("Player");
        empty = new GameObject();
        if (keepMoving) {
            // ChangeTarget reschedules itself with Invoke; with three points the call here moves
            // the target from 1 to 2 at once, then to 0 after resetTime.
            ChangeTarget();
        }
    }

    // Update is called once per frame
    void Update() {
        if (!onDetection && keepMoving) {
            transform.position = Vector3.MoveTowards(transform.position, points[currentPoint].position, speed * Time.deltaTime);
        }
        else if (onDetection && detected && keepMoving) {
            transform.position = Vector3.MoveTowards(transform.position, points[currentPoint].position, speed * Time.deltaTime);
        }
        else if (onDetection && detected) {
            StartCoroutine(MoveOnce());
        }
        else if (!onDetection) {
            StartCoroutine(Move());
        }
    }

    IEnumerator Move() {
        yield return new WaitForSeconds(0.1f);
        if (transform.position == points[currentPoint].position) {
            currentPoint = (currentPoint + 1) % points.GetLength(0);
        }
        transform.position = Vector3.MoveTowards(transform.position, points[currentPoint].position, speed * Time.deltaTime);
    }

    IEnumerator MoveOnce() {
        yield return new WaitForSeconds(0.1f);
        // This bound stops the index at the last point instead of wrapping to 0.
        if (transform.position == points[currentPoint].position && currentPoint < points.Length - 1) {
            currentPoint = (currentPoint + 1) % points.GetLength(0);
        }
        transform.position = Vector3.MoveTowards(transform.position, points[currentPoint].position, speed * Time.deltaTime);
    }

    void OnTriggerEnter(Collider trigger) {
        if (trigger.CompareTag("PlayerSkin")) {
            detected = true;
            player = shapeController.Player;
            empty.transform.parent = this.transform;
            player.transform.parent = empty.transform;
        }
    }

    void OnTriggerExit(Collider trigger) {
        if (trigger.CompareTag("PlayerSkin")) {
            player = shapeController.Player;
            empty.transform.parent = null;
            player.transform.parent = null;
        }
    }

    void ChangeTarget() {
        currentPoint = (currentPoint + 1) % points.GetLength(0);
        Invoke("ChangeTarget", resetTime);
    }
}
