/*
 * Turns a trigger into a pressure plate that lowers a gate. The first Player or InteractiveObject
 * to enter destroys the gate's children, plays a click and slides the gate down by its own Y scale
 * plus 0.01 over one second. isDown keeps later entries from repeating this.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GateController : MonoBehaviour
{
    public GameObject gate;
    private float height;
    private bool isDown;
    private AudioController  audioController;

    private void Start()
    {
        isDown =false;
        height = gate.transform.localScale.y;
        audioController = GameObject.Find("AudioController").GetComponent<AudioController>();
    }

    void OnTriggerEnter(Collider other)
    {   //You need to step on it
        if (other.CompareTag("Player") || other.CompareTag("InteractiveObject"))
        {
            if (!isDown)
            {
                //Delete the triggers and the wall under the gate.
                foreach (Transform child in gate.transform)
                {
                    GameObject.Destroy(child.gameObject);
                }
                audioController.PlayClickSound();
                // With the gate at y 2 and a Y scale of 3, the target is y -1.01.
                StartCoroutine(MoveOverSeconds(gate, new Vector3(gate.transform.position.x, gate.transform.position.y - (height+0.01f), gate.transform.position.z), 1f));
                isDown = true;

            }
        }
    }
    //The gate move down
    public IEnumerator MoveOverSpeed(GameObject objectToMove, Vector3 end, float speed)
    {
        // The loop ends only on exact equality, which MoveTowards reaches once the remaining
        // distance fits in one step.
        while (objectToMove.transform.position != end){
            gate.transform.position = Vector3.MoveTowards(objectToMove.transform.position, end, speed* Time.deltaTime);
            yield return new WaitForEndOfFrame();
        }
    }

    public IEnumerator MoveOverSeconds(GameObject objectToMove, Vector3 end, float seconds)
    {
        float elapsedTime = 0;
        Vector3 startingPos = objectToMove.transform.position;
        while(elapsedTime < seconds)
        {
            gate.transform.position = Vector3.Lerp(startingPos, end, (elapsedTime / seconds));
            elapsedTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        // The last loop pass uses a fraction below 1, so the exact end position is set after the
        // loop.
        gate.transform.position = end;
    }
}
