/*
 * A floor switch that toggles when the PlayerSkin, or a collider tagged InteractiveObject, enters
 * its trigger. It swaps its material to show its state and asks the SwitchParentController on its
 * parent to recheck every switch. canPress blocks re-entry: in single player it is restored at
 * once, and with mp set only after one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SwitchController : MonoBehaviour {
    public bool onOff = false;
    public bool mp = false;
    public Material on;
    public Material off;

    private MeshRenderer switchRenderer;
    private GameObject parent;

    private AudioController audioController;
    private bool canPress;
    
    // Use this for initialization
    void Start () {
        switchRenderer = transform.gameObject.GetComponent<MeshRenderer>();
        switchRenderer.material = onOff ? on : off;
        // The parent must have a SwitchParentController, because every toggle calls it.
        parent = gameObject.transform.parent.gameObject;
        audioController = GameObject.Find("AudioController").GetComponent<AudioController>();
        canPress = true;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.name == "PlayerSkin" || other.CompareTag("InteractiveObject"))
        {
            if (canPress)
            {
                // The switch is disarmed before toggling, so a second entry in the same press
                // cannot toggle it again.
                canPress = false;

                if (mp)
                {
                    StartCoroutine(PressMP());
                }
                else
                {
                    audioController.PlayClickSound();
                    onOff = !onOff;
                    switchRenderer.material = onOff ? on : off;
                    parent.GetComponent<SwitchParentController>().CheckOnOff();
                    // The switch is re-armed at once, so in single player every new entry into the
                    // trigger toggles it again.
                    canPress = true;
                }
            }
        }
    }

    private IEnumerator PressMP()
    {
        audioController.PlayClickSound();
        onOff = !onOff;
        switchRenderer.material = onOff ? on : off;
        parent.GetComponent<SwitchParentController>().CheckOnOff();
        // During this one-second cooldown further entries are ignored, so several colliders
        // arriving together toggle the switch only once.
        yield return new WaitForSeconds(1f);
        canPress = true;
    }
}
