/*
 * Moves this object's local height along a sine wave driven by a timer, and plays a random
 * footstep clip once per wave trough. Awake reads FPSWalker and CharacterController from the
 * parent, so both must be there. When the parent is slow or airborne, the timer resets near a zero
 * crossing, so the bob comes to rest at the starting height.
 */
using UnityEngine;

public class FootstepsHeadbob : MonoBehaviour
{
    private float bobbingSpeed = 2f;
    private float bobbingAmount = .05f;
    private float timer;
    private FPSWalker fpsW;
    private float midpoint;
    private CharacterController controller;
    public AudioClip[] footsteps;
    private bool footDelay;

    void Awake()
    {
            fpsW = transform.parent.GetComponent<FPSWalker>();
            controller = transform.parent.GetComponent<CharacterController>();
            midpoint = transform.localPosition.y;
    }

    void Update()
    {
            float waveslice = Mathf.Sin(timer);

            // The phase advances bobbingSpeed cycles per second: 2 × 2π gives about 12.6 radians
            // per second. waveslice was read before this step, so it trails the timer by one
            // frame.
            timer = (timer + ((Time.deltaTime * bobbingSpeed) * 2 * Mathf.PI));
            // A sqrMagnitude of 1 or less means a speed of at most 1 unit per second.
            if ((controller.velocity.sqrMagnitude <= 1) || !fpsW.grounded)
            {
                    if (Mathf.Abs(waveslice) < 0.1f)
                    {
                            timer = 0f;
                    }
            }


            Vector3 localPos = transform.localPosition;

            localPos.y = midpoint + (waveslice * bobbingAmount);

            transform.localPosition = localPos;

            // footDelay works as a latch. A trough below -0.5 plays one step, and only a crest
            // above 0.5 re-arms it, so there is one footstep per cycle.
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
    void PlayFootsteps()
    {
        audio.PlayOneShot(footsteps[Random.Range(0, footsteps.Length)], .15f);
    }
}
