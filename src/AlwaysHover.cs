/*
 * Bobs this object between the scene objects named "BNRUp" and "BNRDown" every frame. When another
 * script sets doFlip, as the menu does on a click, it also runs one shrink-and-regrow pulse.
 * Movement and scaling are separate, so the pulse plays while the bobbing goes on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AlwaysHover : MonoBehaviour
{
    GameObject target;
    public GameObject up;
    public GameObject down;
    public bool doFlip;

    // Use this for initialization
    void Start()
    {
        up = GameObject.Find("BNRUp");
        down = GameObject.Find("BNRDown");
        target = up;
    }

    // Update is called once per frame
    void Update()
    {
        transform.position = Vector3.MoveTowards(transform.position,
                                                 target.transform.position,
                                                 0.5f * Time.deltaTime);

        // MoveTowards returns the target itself once it is within one step, so this equality check
        // (Unity's approximate Vector3 comparison) passes on arrival and the direction swaps.
        if (transform.position == up.transform.position)
        {
            target = down;
        }
        else if (transform.position == down.transform.position)
        {
            target = up;
        }

        if (doFlip)
        {
            StartCoroutine(Shrink());
        }
    }

    IEnumerator Shrink()
    {
        // The flag is cleared at once so that Update starts this coroutine only once per request.
        doFlip = false;
        // Each loop makes 14 steps of 0.05 about 0.02 s apart, so scale drops by 0.7 on every axis
        // over roughly 0.28 s. The second loop adds the same 0.7 back, so the scale ends where it
        // started.
        for (int i = 0; i < 14; ++i)
        {
            transform.localScale -= new Vector3(0.05f, 0.05f, 0.05f);
            yield return new WaitForSeconds(0.02f);
        }

        for (int i = 0; i < 14; ++i)
        {
            transform.localScale += new Vector3(0.05f, 0.05f, 0.05f);
            yield return new WaitForSeconds(0.02f);
        }
    }
}
