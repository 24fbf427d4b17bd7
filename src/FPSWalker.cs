using UnityEngine;

/// <summary>
/// Walks the player in its own floor plane, tells when it stands on ground, how far it has fallen
/// and when it lands, and hands Fire1 on to Vvvvvv.
/// </summary>
public class FPSWalker : MonoBehaviour
{
    public float speed = 6.0f;
    [System.NonSerialized]
    public bool grounded = true;
    [System.NonSerialized]
    public float fallDistance;

    Vvvvvv vvvvvv;
    Vector3 fallStart;

    void Awake()
    {
        vvvvvv = GetComponent<Vvvvvv>();
    }

    void Update()
    {
        bool wasGrounded = grounded;
        // Casts along gravity from one unit above the feet, as Vvvvvv's ground test does.
        RaycastHit hit;
        grounded = Physics.Raycast(new Ray(transform.position + transform.up, Physics.gravity), out hit, 1.1f, vvvvvv.groundMask);

        if (!grounded)
        {
            if (wasGrounded)
                fallStart = transform.position;
            fallDistance = Vector3.Distance(fallStart, transform.position);
        }
        else if (!wasGrounded)
        {
            // fallDistance is kept until the landing is announced.
            if (vvvvvv.shifted)
                BroadcastMessage("OnLandedShift", SendMessageOptions.DontRequireReceiver);
            else
                BroadcastMessage("OnLandedFall", SendMessageOptions.DontRequireReceiver);
            vvvvvv.shifted = false;
            fallDistance = 0;
        }

        if (grounded)
        {
            // The axes set the velocity in the player's own floor plane; its part along up stays.
            Vector3 walk = transform.TransformDirection(new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical")) * speed);
            rigidbody.velocity = walk + transform.up * Vector3.Dot(rigidbody.velocity, transform.up);
        }

        vvvvvv.aimingActive = Input.GetButton("Fire1");
        if (grounded && Input.GetButtonUp("Fire1"))
            vvvvvv.GravitySwitch();
        vvvvvv.handleCrosshair(grounded);
    }
}
