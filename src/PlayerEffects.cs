/*
 * Drives the camera's head bob, footstep sounds, airborne shake and landing dip, all of which
 * write this object's localPosition. blockHeadbob hands that position to a coroutine while it
 * runs. The parent's FPSWalker supplies grounded, fallDistance and the rigidbody velocity. Update
 * starts the shake once the player is airborne; the landing handlers end it by clearing shaking
 * and may start the dip. The shift handlers only play clips.
 */
using UnityEngine;
using System.Collections;

public class PlayerEffects : MonoBehaviour
{
    FPSWalker fpsW;
    float timer;
    private float bobbingSpeed = 2.0f;
    private float bobbingAmount = 0.1f;

    public bool enableHeadbob = true;
    public bool enableFootsteps = true;
    public bool enableVelocityShake = true;
    private float shakeAmount = 0.3f;
    public bool enableLandingBob = true;

    public AudioClip gravitySound;
    public AudioClip gravityFailedSound;
    public AudioClip landingSound;
    public AudioClip fallLandingSound;
    bool blockHeadbob;

    void Awake()
    {
        fpsW = transform.parent.GetComponent<FPSWalker>();
        midpoint = transform.localPosition.y;
    }

    void Update()
    {
        // Headbob
        float waveslice = Mathf.Sin(timer);

        timer = (timer + ((Time.deltaTime * bobbingSpeed) * 2 * Mathf.PI));
        // Speed is read from FPSWalker's rigidbody here, and 1 is the squared speed.
        if ((fpsW.rigidbody.velocity.sqrMagnitude <= 1) || !fpsW.grounded)
        {
            if (Mathf.Abs(waveslice) < 0.1f)
            {
                timer = 0f;
            }
        }

        Vector3 localPos = transform.localPosition;

        // The timer keeps running even while headbob is blocked, so footsteps still fire during a
        // shake or dip.
        if (enableHeadbob && !blockHeadbob)
        {
            localPos.y = midpoint + (waveslice * bobbingAmount);
            transform.localPosition = localPos;
        }

        if (enableFootsteps)
        {
            if (waveslice < -.5 && !footDelay)
            {
                PlayFootsteps();
                footDelay = true;
            }
            else if (waveslice > .5 && footDelay)
            {
                footDelay = false;
            }
        }

        if (enableVelocityShake == true)
        {
            // The shaking flag keeps at most one VelocityShake running at a time.
            if (!fpsW.grounded && shaking == false)
            {
                shaking = true;
                StartCoroutine(VelocityShake());
            }
        }
    }

    bool shaking = false;
    public ParticleEmitter shakeParticles;
    /// <summary>
    /// Starts silent and without emission for one frame, then every frame jitters around the
    /// position captured after that frame. The particles and volume grow with fallDistance. The
    /// loop exits when a landing handler clears shaking, and the captured position is then
    /// restored.
    /// </summary>
    IEnumerator VelocityShake()
    {
        shakeParticles.minEmission = 0;
        shakeParticles.maxEmission = 0;
        shakeParticles.audio.volume = 0;
        yield return 0;

        shakeParticles.audio.Play();
        shakeParticles.emit = true;
        blockHeadbob = true;

        float shakeModifier = 0;
        Vector3 startPos = transform.localPosition;
        while (shaking)
        {
            // The phase gains fallDistance²/100. For example, a fall distance of 20 adds 4
            // radians.
            shakeModifier = Mathf.Sin(Time.time + (Mathf.Pow(fpsW.fallDistance, 2) / 100) ) * shakeAmount;
            transform.localPosition = new Vector3(startPos.x + (shakeModifier * 2), startPos.y + (shakeModifier * 1.5f), startPos.z + shakeModifier);

            // Emission is fallDistance - 20, clamped to 0..50. A fall distance of 45 gives 25.
            shakeParticles.minEmission = Mathf.Clamp(fpsW.fallDistance - 20, 0, 50);
            shakeParticles.maxEmission = shakeParticles.minEmission;

            // Volume is (fallDistance - 10)/100, clamped to 0..1. A fall distance of 45 gives
            // 0.35.
            shakeParticles.audio.volume = Mathf.Clamp((fpsW.fallDistance - 10) / 100, 0, 1);
            
            yield return 0;
        }
        shakeParticles.emit = false;
        shakeParticles.audio.Stop();
        shakeParticles.audio.volume = 0;
        blockHeadbob = false;
        transform.localPosition = startPos;
    }

    float midpoint;
    void Landbob()
    {
        // The dip needs a fall longer than 8, while the landing sound needs only 2.
        if (enableLandingBob && fpsW.fallDistance > 8)
        {
            StartCoroutine(LandbobCoroutine());
        }
    }

    IEnumerator LandbobCoroutine()
    {
        float t = 0;
        yield return 0;
        blockHeadbob = true;
        // t reaches 1 after about one second, raising the height from midpoint - 2 back to
        // midpoint.
        while (t < 1)
        {
            t += (Time.deltaTime / 1);
            transform.localPosition = new Vector3(transform.localPosition.x, Mathf.Lerp(midpoint - 2, midpoint, t), transform.localPosition.z);
            yield return 0;
        }
        blockHeadbob = false;
    }

    void OnLandedShift()
    {
        shaking = false;
        // A landing also ends any running shake.
        if (fpsW.fallDistance > 2) { audio.PlayOneShot(landingSound); }
        //landing bob;
        Landbob();
    }

    void OnLandedFall()
    {
        shaking = false;
        if (fpsW.fallDistance > 2) { audio.PlayOneShot(fallLandingSound); }
        Landbob();
    }

    void OnShiftSuccess()
    {
        audio.PlayOneShot(gravitySound);
    }

    void OnShiftFailed()
    {
        // Plays at half volume.
        audio.PlayOneShot(gravityFailedSound, .5f);
    }

    public AudioClip[] footsteps;
    bool footDelay;
    void PlayFootsteps()
    {
        audio.PlayOneShot(footsteps[Random.Range(0, footsteps.Length)], .15f);
    }

}
