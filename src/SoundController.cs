/*
 * Plays four sound clips at fixed volumes through an AudioSource on this object, which Update
 * moves onto the player each frame so the sounds come from the player's position.
 */
using UnityEngine;

public class SoundController : MonoBehaviour
{
    private GameObject player;
    AudioSource source;
    public AudioClip deathSound;
    public AudioClip objectivesSound;
    public AudioClip rollSound;
    public AudioClip jC;

    // Start is called before the first frame update
    void Start()
    {
        // Found once by tag, so the object followed is the one tagged Player when Start runs.
        player = GameObject.FindWithTag("Player");
        source = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        transform.position = player.transform.position;
    }

    public void PlayDeathSound()
    {
        source.PlayOneShot(deathSound, 0.2f);
    }

    public void PlayObjectivesSound()
    {
        source.PlayOneShot(objectivesSound, 0.4f);
    }

    public void PlayRollSound()
    {
        source.PlayOneShot(rollSound, 0.05f);
    }

    public void PlayJC()
    {
        source.PlayOneShot(jC, 0.2f);
    }
}
