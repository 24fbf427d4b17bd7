/*
 * Rotates this object from the mouse axes: yaw from X, pitch from Y clamped to minimumY..maximumY,
 * or both, as set by axes. Y inversion toggles on the "Invert Y" button, or when the gamepad
 * button is released after being held longer than three seconds. OnEnable rebuilds rotationY from
 * the current pitch, so re-enabling continues from where the view points.
 */
using UnityEngine;

[AddComponentMenu("Camera-Control/Mouse Look")]
public class MouseLook : MonoBehaviour
{

    public enum RotationAxes
    {
        MouseXAndY = 0,
        MouseX = 1,
        MouseY = 2
    }
    bool invertY;
    float invertYholdtime;
    public RotationAxes axes = RotationAxes.MouseXAndY;
    public float sensitivityX = 5F;
    public float sensitivityY = 5F;

    public float minimumY = -60F;
    public float maximumY = 60F;

    public float rotationY = 0F;

    void Awake()
    {
        invertY = false;
    }

    void Update()
    {
        // A gamepad press only records the time. The toggle happens on release, and only if the
        // button was held longer than 3 s.
        if (Input.GetButtonDown("Invert Y Gamepad"))
        {
            invertYholdtime = Time.time;
        }

        if (Input.GetButtonUp("Invert Y Gamepad"))
        {
            if (Time.time - invertYholdtime > 3f)
            {
                invertY = !invertY;
            }
        }

        if (Input.GetButtonDown("Invert Y"))
        {
            invertY = !invertY;
        }

        if (axes == RotationAxes.MouseXAndY)
        {
            // Yaw is rebuilt from the current euler y, but pitch is kept in rotationY, because
            // euler x wraps at 360 and could not be clamped directly.
            float rotationX = transform.localEulerAngles.y + Input.GetAxis("Mouse X") * sensitivityX;

            rotationY += Input.GetAxis("Mouse Y") * sensitivityY;

            rotationY = Mathf.Clamp(rotationY, minimumY, maximumY);

            // Pitch is negated so that a positive mouse Y tilts the view up.
            transform.localEulerAngles = new Vector3(-rotationY, rotationX, 0);
        }
        else if (axes == RotationAxes.MouseX)
        {
			// Space.World yaws about the world up axis, not about the local one.
			transform.Rotate (0, Input.GetAxis ("Mouse X") * sensitivityX, 0, Space.World);
        }
        else
        {
            rotationY += Input.GetAxis("Mouse Y") * sensitivityY;

            rotationY = Mathf.Clamp(rotationY, minimumY, maximumY);

            // Only this Y-only branch applies invertY. The combined branch always negates.
            if (invertY)
            {
                transform.localEulerAngles = new Vector3(rotationY, transform.localEulerAngles.y, 0);
            }
            else
            {
                transform.localEulerAngles = new Vector3(-rotationY, transform.localEulerAngles.y, 0);
            }

        }

    }

    void Start()
    {
        // Make the rigid body not change rotation
        if (rigidbody)
            rigidbody.freezeRotation = true;
    }

    void OnEnable()
    {
        // Euler angles run 0..360, so a view tilted up reads near 360.
        rotationY = -transform.localEulerAngles.x;
        // Example: a euler x of 350 gives -350, which becomes 10 here.
        if (rotationY < -180)
            rotationY += 360;
        // Inverted, the Y-only mode sets the pitch without the negation.
        if (invertY)
            rotationY = -rotationY;
    }
}
