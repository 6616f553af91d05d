/*
 * Opens a gate once every child switch is on. CheckOnOff is called by each SwitchController after
 * it toggles. It combines the onOff flags of all children and starts a coroutine that slides the
 * gate down by its own y scale, or back up to its starting height. After lowering, the gate's
 * renderer is hidden unless keepGate is set. Children are gathered once in Start, so every direct
 * child must carry a SwitchController.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SwitchParentController : MonoBehaviour
{
    private List<Transform> children;
    public bool keepGate = false;
    public bool isOn = false;
    private bool isOnTemp = false;
    public GameObject gate;
    private float height;
    private float originalY;
    private int nbChildren;
    private Coroutine moving;

    public float speed = .006f;

    // Use this for initialization
    void Start()
    {
        children = new List<Transform>();
        foreach (Transform child in transform)
        {
            children.Add(child);
        }

        // The drop distance is the gate's local y scale. originalY is the raised height the gate
        // returns to.
        height = gate.transform.localScale.y;
        originalY = gate.transform.position.y;
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void CheckOnOff()
    {
        isOnTemp = true;
        // With no children, isOnTemp stays true, so the gate opens on the first check.
        foreach (Transform child in children)
        {
            if (!child.gameObject.GetComponent<SwitchController>().onOff)
            {
                isOnTemp = false;
            }
        }
        isOn = isOnTemp;
        // Each check stops the gate's previous move, so a lowering and a raising one never run
        // together on the same gate.
        if (moving != null)
        {
            StopCoroutine(moving);
        }
        moving = StartCoroutine(MoveGate());
    }

    IEnumerator MoveGate()
    {
        if (isOn)
        {
            // MoveTowards lands exactly on the target y, so this loop ends. Each step moves
            // Time.deltaTime units. Lowering waits speed seconds between steps, but at the default
            // 0.006 s that is shorter than a 60 fps frame (about 0.017 s), so it still resumes
            // about once per frame.
            while (gate.transform.position.y != originalY - height)
            {
                gate.transform.position = Vector3.MoveTowards(gate.transform.position, new Vector3(gate.transform.position.x, originalY - height, gate.transform.position.z), Time.deltaTime);
                yield return new WaitForSeconds(speed);
            }
            // keepGate false hides the lowered gate. The raising branch turns the renderer back on
            // before the gate starts to move.
            gate.GetComponent<Renderer>().enabled = keepGate;
        }
        else
        {
            gate.GetComponent<Renderer>().enabled = true;
            while (gate.transform.position.y != originalY)
            {
                gate.transform.position = Vector3.MoveTowards(gate.transform.position, new Vector3(gate.transform.position.x, originalY, gate.transform.position.z), Time.deltaTime);
                yield return null;
            }
        }

    }
}
