using UnityEngine;

public class GravityController : MonoBehaviour
{
    private GameObject player;

    private PlayerShapeController shapeController;
    public bool playerCanChangeGravity = true;
    /// <summary>
    /// The numeric values are gravity multipliers: Normal gives -9.81 on y, Inverted +9.81,
    /// Centralized zero.
    /// </summary>
    public enum GravityType { Normal = 1, Centralized = 0, Inverted = -1 } //Gravity types
    public GravityType gravityType = GravityType.Normal;

    private Vector3 normalGravity;

    private GameObject particles;
    private GameObject subParticles;
    private ParticleSystem partSys;
    private ParticleSystem subPartSys;

    public int countdownTime, countdown; //Countdown between gravity inversions
    public bool countdownActivated; //If the countdown is activated

    private void Awake()
    {
        player = GameObject.FindWithTag("Player");
        shapeController = GameObject.FindWithTag("LevelRules").GetComponent<PlayerShapeController>();
        particles = GameObject.Find("Gravity Particles");
        subParticles = GameObject.Find("Gravity SubParticles");
        partSys = particles.GetComponent<ParticleSystem>();
        subPartSys = subParticles.GetComponent<ParticleSystem>();

        countdownActivated = false;
        normalGravity = new Vector3(0f, -9.81f, 0f);
        // Physics.gravity is global and survives scene loads, so every scene resets it on Awake.
        Physics.gravity = normalGravity;
        gravityType = GravityType.Normal;
    }

    private void Update()
    {
        //If countdown activated, countdown reduces each frame.
        if (countdownActivated)
        {
            // Counts frames, not seconds: 300 frames is 5 s at 60 fps but 2.5 s at 120. The flip
            // happens on the frame the count reaches 1, then the count restarts.
            if (countdown == 1)
            {
                countdown = countdownTime;
                InvertGravity();
            }
            else
            {
                countdown--;
            }
        }
    }

    /*Activate a specific countdown with a time of numberFrames
     * and begin countdown
     */
    public void SetCountdown(int numberFrames)
    {
        // numberFrames must be at least 1; a lower count never equals 1, so gravity would never
        // flip.
        countdownTime = numberFrames;
        countdown = countdownTime;
        countdownActivated = true;
    }

    /* Invert gravity  and create
     * particules if makeParticules is true
     */
    public void InvertGravity(bool makeParticles = true)
    {
       
        // Swaps Normal and Inverted; Centralized times -1 stays Centralized with zero gravity.
        gravityType = (GravityType)((int)gravityType * -1);
        Physics.gravity = (int)gravityType * normalGravity;
        // The emitter is turned over on every flip, whether or not a burst is played.
        particles.transform.Rotate(new Vector3(180f, 0f, 0f));
        if (makeParticles)
        {
            Particles();
        }
    }

    //Reset gravity to its initial state
    public void ResetGravity()
    {
        countdown = countdownTime;
        countdownActivated = false;
        // The emitter, turned over on each flip, is turned back with the gravity.
        if (gravityType == GravityType.Inverted)
        {
            particles.transform.Rotate(new Vector3(180f, 0f, 0f));
        }
        Physics.gravity = normalGravity;
        gravityType = GravityType.Normal;
    }

    //Make particles
    private void Particles()
    {
        // The player is re-read here so the burst appears at the current player's position.
        player = shapeController.Player;
        particles.transform.position = player.transform.position;
        subParticles.transform.position = particles.transform.position;
        partSys.Play();
        subPartSys.Play();
    }
}
