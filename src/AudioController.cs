/*
 * Plays short sound effects through the AudioSource on this same object, with one public method
 * per clip and a fixed volume scale for each, from 0.03 to 0.4. PlayOneShot layers clips, so a new
 * sound does not cut off one already playing.
 */
using UnityEngine;

public class AudioController : MonoBehaviour
{
    AudioSource source;
    public AudioClip deathSound;
    public AudioClip objectivesSound;
    public AudioClip rollSound;
    public AudioClip jC;
    public AudioClip teleport;
    public AudioClip click;
    public AudioClip splash;
    public AudioClip leaf;

    // Start is called before the first frame update
    void Start()
    {
        // Assigned only here, so the Play methods depend on Start having run and on this object
        // having an AudioSource.
        source = GetComponent<AudioSource>();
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
        source.PlayOneShot(rollSound, 0.03f);
    }

    public void PlayJC()
    {
        print("JOHN CENA!");
        source.PlayOneShot(jC, 0.05f);
    }

    public void PlayTeleportSound()
    {
        source.PlayOneShot(teleport, 0.08f);
    }

    public void PlayClickSound()
    {
        source.PlayOneShot(click, 0.2f);
    }

    public void PlaySplashSound()
    {
        source.PlayOneShot(splash, 0.2f);
    }

    public void PlayLeafSound()
    {
        source.PlayOneShot(leaf, 0.4f);
    }
}
