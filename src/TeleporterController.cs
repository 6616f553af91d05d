/*
 * Paired teleporter pads linked through destination. When the player enters this trigger, the pad
 * plays a sound and disarms the destination pad. After a 0.2 s wait it may invert gravity, then
 * places the player 0.45 units above or below the destination. A pad re-arms itself when the
 * player leaves its trigger, so arriving on the destination does not send the player straight
 * back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TeleporterController : MonoBehaviour
{
    public GameObject destination;
    TeleporterController destinationScript;
    private GameObject player;

    public bool teleportAbove = true;
    public GameObject particles;
    ParticleSystem partSys;
    GravityController gravityController;
    public bool changeGravity;
    AudioController audioController;
    PlayerShapeController shapeController;

    public bool canTeleport = true;

    // Use this for initialization
    void Start() {
        player = GameObject.FindWithTag("Player");
        destinationScript = destination.GetComponent<TeleporterController>();
        partSys = particles.GetComponent<ParticleSystem>();
        GameObject level = GameObject.FindWithTag("LevelRules");
        gravityController = level.GetComponent<GravityController>();
        audioController = GameObject.Find("AudioController").GetComponent<AudioController>();
        shapeController = level.GetComponent<PlayerShapeController>();
    }

    #region teleporter enter/exit

    private void OnTriggerEnter(Collider other) {
        if (other.gameObject.CompareTag("Player") && canTeleport) {
            // The particles are moved before the delay so that they play where the player appears.
            particles.transform.position = destination.transform.position;
            StartCoroutine(StartTeleportation());
        }
    }

    private void OnTriggerExit(Collider other) {
        if (other.gameObject.CompareTag("Player")) {
            canTeleport = true;
        }
    }

    IEnumerator StartTeleportation()
    {
        // The player is re-read here, so the object PlayerShapeController reports at entry is the
        // one moved.
        player = shapeController.Player;
        audioController.PlayTeleportSound();
        // The player lands inside the destination's trigger, whose OnTriggerEnter then sees
        // canTeleport as false. It becomes true only when the player leaves that trigger.
        destinationScript.canTeleport = false;
        player.GetComponent<PlayerControllerBase>().is_being_teleported = true;
        yield return new WaitForSeconds(0.2f);
        if (changeGravity)
        {
            gravityController.InvertGravity(false);
        }
        // The destination's teleportAbove, not this pad's, picks the side. For example, a
        // destination at y = 2 with teleportAbove false puts the player at y = 1.55.
        player.transform.position = destination.transform.position + 0.45f * (destinationScript.teleportAbove ? Vector3.up : Vector3.down);
        partSys.Play();
        player.GetComponent<PlayerControllerBase>().is_being_teleported = false;
    }
    #endregion
}
