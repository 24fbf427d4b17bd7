/*
 * Handles the player's gravity shifts. Each Update casts a ray from the mouse into rayMask, places
 * a SurfaceTester at the hit, can animate a trajectory line, and probes the ground along gravity.
 * When GravitySwitchTest approves, GravitySwitch saves the position, sets Physics.gravity with
 * magnitude 10 and starts RotatePerspective. That coroutine turns the body in fixed steps, and
 * spinning blocks new tests and rotations until it finishes. GroundNormalRotate aligns to a given
 * normal, and handleCrosshair colours the crosshair by the test result.
 */
using UnityEngine;
using System.Collections;

public class Vvvvvv : MonoBehaviour
{
    /// <summary>
    /// NonSerialized means no saved value replaces this, so it starts true on load.
    /// </summary>
    [System.NonSerialized]
    public bool newShiftMode = true;
    public bool spinning;
    public bool shifted;

    /// <summary>
    /// switchRange and rayRange are both 100.
    /// </summary>
    float switchRange = 100f;
    float rayRange = 100f;

    Camera cam;
    GUITexture crosshair;
    RaycastHit rayHitCam;

    MouseLook mouseLookX;
    MouseLook mouseLookY;

    public SurfaceTester surfaceTesterPrefab;
    SurfaceTester surfaceTesterCurrent;

    RaycastHit rayHit;
    RaycastHit groundHit;

    public LayerMask rayMask;
    public LayerMask groundMask;

    Logic logic;

    LineRenderer line;
    /// <summary>
    /// Point 0 is never moved. Points 1 onward ease toward fractions of a goal.
    /// </summary>
    public Vector3[] linePts;
    public bool aimingActive = false;
    /// <summary>
    /// Allows the long-distance special case once, until a ground-normal rotation clears it.
    /// </summary>
    bool rotationDistHack = false;
    bool shiftingLock;

    void Awake()
    {
        // Awake needs a child named "Camera" carrying a Camera and a MouseLook, and a LOGIC object
        // with Logic and a Crosshair child carrying a GUITexture.
        cam = transform.Find("Camera").GetComponent<Camera>();
        mouseLookX = GetComponent<MouseLook>();
        mouseLookY = transform.Find("Camera").GetComponent<MouseLook>();
        logic = GameObject.Find("LOGIC").GetComponent<Logic>();
        line = GetComponent<LineRenderer>();
        crosshair = GameObject.Find("LOGIC/Crosshair").guiTexture;
    }

    void Update()
    {
        // The ray test runs first so the tester and the line use this frame's hit. The ground test
        // runs last, so UpdateSurfaceTester reads the previous frame's groundHit.
        UpdateRayTest();
        UpdateSurfaceTester();
        if (newShiftMode == false)
        {
            UpdateTrajectory();
        }
        UpdateGroundNormalTest();
    }

    void UpdateGroundNormalTest()
    {
        // Starts one unit above the player and casts 4 units along gravity. A tilt of more than
        // 0.5° between up and the ground normal triggers alignment.
        Ray ray = new Ray(transform.position + transform.up, Physics.gravity);
        groundHit = new RaycastHit();
        if (Physics.Raycast(ray, out groundHit, 4, groundMask) && Vector3.Angle(transform.up, groundHit.normal) > .5f)
        {
            GroundNormalRotate(true);
            rotationDistHack = false;
        }
    }

    public void GroundNormalRotate(Vector3 surfaceNormal)
    {
        // Rotation starts before gravity is set. Both give gravity as -normal × 10 whenever
        // RotatePerspective sets it too.
        StartCoroutine(RotatePerspective(surfaceNormal, false));
        SetNewGravity(-surfaceNormal * 10);
    }

    public void GroundNormalRotate(bool setNewGravity)
    {
        // Uses the groundHit from the most recent ground test.
        StartCoroutine(RotatePerspective(groundHit.normal, false));
        if (setNewGravity)
            SetNewGravity(-groundHit.normal * 10);
    }

    void UpdateRayTest()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        // Resetting first means a miss leaves distance 0 and point zero, which later code treats
        // as no hit.
        rayHit = new RaycastHit();
        Physics.Raycast(ray, out rayHit, rayRange, rayMask);
    }

    public SurfaceTester getSurfaceTester() { return surfaceTesterCurrent; }

    void UpdateSurfaceTester()
    {
        if (surfaceTesterCurrent)
            surfaceTesterCurrent.showAimingAids = aimingActive;

        // Requires no rotation in progress, a ray hit closer than switchRange, and a ground hit
        // from the previous ground test.
        if (spinning == false && rayHit.distance > 0 && groundHit.normal != Vector3.zero && rayHit.distance < switchRange)
        {
            // The tester is created once and reused after that.
            if (!surfaceTesterCurrent)
                surfaceTesterCurrent = Instantiate(surfaceTesterPrefab, Vector3.zero, Quaternion.identity) as SurfaceTester;

            // Placed half a unit off the surface, with its forward pointing into the surface.
            surfaceTesterCurrent.transform.position = rayHit.point + (rayHit.normal * .5f);

            Quaternion newQRot = Quaternion.LookRotation(-rayHit.normal);
            surfaceTesterCurrent.transform.rotation = newQRot;
        }
        else
        {
            // When there is no valid target, the tester is parked far below instead of being
            // destroyed.
            if (surfaceTesterCurrent)
            surfaceTesterCurrent.transform.position = new Vector3(0,-10000,0);
        }
    }

    void UpdateTrajectory()
    {
        if (surfaceTesterCurrent)
        {
            if (aimingActive && groundHit.normal != Vector3.zero && surfaceTesterCurrent.canGravitize)
            {
                line.enabled = true;

                // The goal is 50 units from the player against the hit normal, in local space.
                Vector3 lineGoal = transform.InverseTransformPoint(transform.position - (rayHit.normal * 50));

                for (int x = 1; x < linePts.Length; x++)
                {
                    // Point x eases toward lineGoal/(n - x) at rate x × 0.2 × deltaTime. With 5
                    // points, point 1 heads for a quarter of the goal and point 4 for all of it.
                    linePts[x] = Vector3.Lerp(linePts[x], lineGoal / (linePts.Length - x), Time.deltaTime * x * .2f);
                    line.SetPosition(x, linePts[x]);
                }

                // Scrolls the texture by -2 per second.
                line.material.mainTextureOffset += new Vector2(Time.deltaTime / -.5f, 0);
            }
            else
            {
                line.enabled = false;
            }
        }
    }

    public void GravitySwitch()
    {
        // Results 1 and 2 both allow a switch. On a miss, GravitySwitchTest gives 0.
        if (GravitySwitchTest() != 0 && rayHit.distance < switchRange)
        {
            logic.savePosition();

            if (newShiftMode == false)
            {
                // The old mode points gravity straight into the hit surface.
                Vector3 newGrav = rayHit.normal;
                newGrav *= -10.0f;
                BroadcastMessage("OnShiftSuccess", SendMessageOptions.DontRequireReceiver);
                shifted = true;
                SetNewGravity(newGrav);
                rigidbody.AddForce(transform.up * 2, ForceMode.Impulse);
                StartCoroutine(RotatePerspective(rayHit.normal, true));

                logic.updatePhysicalObjects();
            }
            else
            {
                rigidbody.AddForce(transform.up * 2, ForceMode.Impulse);

                // The new mode points gravity from two units above the player toward the hit
                // point. For that reason RotatePerspective skips its own gravity write once
                // shifted is set.
                Vector3 newGrav = Vector3.Normalize(rayHit.point - (transform.position + (transform.up * 2)));

                newGrav *= 10.0f;

                Debug.DrawRay(transform.position, newGrav, Color.green, 10);
                BroadcastMessage("OnShiftSuccess", SendMessageOptions.DontRequireReceiver);
                shifted = true;
                SetNewGravity(newGrav);
                // The body turns so that up faces away from the new gravity.
                StartCoroutine(RotatePerspective((transform.position + (transform.up * 2) - rayHit.point).normalized, true));

                logic.updatePhysicalObjects();
            }
        }
    }

    /// <summary>
    /// Returns 0 for no shift, 1 for a near-head-on surface and 2 otherwise. The surface must be
    /// tilted more than 15° from up and hit, or within 15° and more than 5 units away; exactly 15°
    /// passes neither. The angle between the normal and the direction from the tester to the player
    /// is taken mod 90. For example, 5° gives 1 and 40° gives 2.
    /// </summary>
    public int GravitySwitchTest()
    {
        int gravResult = 0;
        if (surfaceTesterCurrent != null && spinning == false && surfaceTesterCurrent.canGravitize)
        {
            if ((Vector3.Angle(transform.up, rayHit.normal) > 15f && rayHit.distance != 0) || (Vector3.Angle(transform.up, rayHit.normal) < 15f && rayHit.distance > 5f))
            {
                float x = Vector3.Angle(Vector3.Normalize(transform.position - surfaceTesterCurrent.transform.position), rayHit.normal) % 90f;
                if (x < 10f)
                {
                    gravResult = 1;
                }
                else
                {
                    gravResult = 2;
                }
            }
        }

        return gravResult;
    }

    public void handleCrosshair(bool grounded)
    {
        if (grounded)
        {
            crosshair.enabled = true;
            int result = GravitySwitchTest();
            float rangeProcess;
            // With no hit, rangeProcess is 0, which gives a fully transparent black crosshair.
            if (rayHit.point != Vector3.zero)
                rangeProcess = Mathf.Clamp(1 - ((rayHit.distance - switchRange) / (rayRange - switchRange)), 0, 1);
            else
                rangeProcess = 0;

            float baseAlpha = rangeProcess / 2;
            // Result 2 tints orange, 1 green, and 0 blue. Alpha is half of rangeProcess.
            if (result == 2)
            {
                crosshair.color = new Color(.75f * rangeProcess, .5f * rangeProcess, 0, baseAlpha);
            }
            else if (result == 1)
            {
                crosshair.color = new Color(.15f * rangeProcess, .75f * rangeProcess, 0, baseAlpha);
            }
            else
            {
                crosshair.color = new Color(0, .5f * rangeProcess, .75f * rangeProcess, baseAlpha);
            }
        }
        else
        {
            crosshair.enabled = false;
            // While airborne, releasing Fire1 sends OnShiftFailed to receivers on this object or
            // its children.
            if (Input.GetButtonUp("Fire1"))
            {
                BroadcastMessage("OnShiftFailed", SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    void SetNewGravity(Vector3 newGrav)
    {
        Physics.gravity = newGrav;
        Debug.Log(Physics.gravity);
    }

    public void destroyScript()
    {
        if (surfaceTesterCurrent)
            Destroy(surfaceTesterCurrent.gameObject);
    }

    /// <summary>
    /// Does nothing while a rotation is already spinning. Otherwise it turns the body from up to
    /// targetNormal in tMax steps, or flips it at once in two special cases.
    /// </summary>
    IEnumerator RotatePerspective(Vector3 targetNormal, bool snapCamDown)
    {
        if (!spinning)
        {
            // After a new-mode shift, GravitySwitch has already set gravity, so it is not
            // overwritten here.
            if (shifted && newShiftMode == true)
                 { }
            else
                SetNewGravity(-targetNormal * 10);

            if (snapCamDown)
            {
                shiftingLock = true;
            }

            spinning = true;

            float t = .01f;
            float tMax;

            if (snapCamDown)
            {
                // The loop runs while t ≤ tMax/100 in 0.01 steps from 0.01: 30 gives 30 steps of
                // angle/30, 15 gives 15.
                tMax = 30f;
            }
            else
            {
                tMax = 15f;
            }

            // Kept in radians for the two-argument RotateAround calls below.
            float angle = Vector3.Angle(transform.up, targetNormal) * Mathf.Deg2Rad;
            
            float camAngle = Vector3.Angle(cam.transform.forward, -transform.up) * Mathf.Deg2Rad;

            // The cross product vanishes when up and the target are near opposite, which is why
            // angles over 150° take the other branch.
            Vector3 axis = Vector3.Cross(transform.up, targetNormal);

            float angleCheck = angle * Mathf.Rad2Deg;
            float angleOfAttack = Vector3.Angle(targetNormal, -cam.transform.forward);
            if (angleCheck <= 150f)
            {

                if (shifted && !rotationDistHack)
                {
                    // Applies when the target is more than 15 units away and the view faces the
                    // surface within 20°. Setting t to 100 skips the stepped loop.
                    if (rayHit.distance > 15f && angleOfAttack < 20)
                    {
                        rotationDistHack = true;
                        Debug.Log("long distance special case...");
                        t = 100f;
                        Debug.Log(angle * Mathf.Rad2Deg);
                        transform.RotateAround(transform.right, -angle);
                        // Disabling for one frame and then re-enabling runs MouseLook.OnEnable,
                        // which rereads rotationY from the new camera pitch.
                        mouseLookY.enabled = false;
                        cam.transform.localEulerAngles = new Vector3(89, 0, 0);
                        yield return 0;

                        mouseLookY.enabled = true;
                    }
                }
            }
            else
            {
                float camDeg = camAngle * Mathf.Rad2Deg;
                // Below 140°, the body rolls about its forward axis with no camera turn. Otherwise
                // it flips at once about its right axis.
                if (camDeg < 140f)
                {
                    axis = transform.forward;
                    camAngle = 0;
                }
                else
                {
                    t = 100f;
                    transform.RotateAround(transform.right, angle);
                    mouseLookY.enabled = false;
                    cam.transform.localEulerAngles = new Vector3(90, 0, 0);
                    yield return 0;

                    mouseLookY.enabled = true;
                }
            }

            // Example: with 90° and tMax 15, each step turns 6°.
            float angleSmall = angle / tMax;
            float camAngleSmall = camAngle / tMax;

            while (t <= (tMax/100))
            {
                yield return new WaitForSeconds(.01f);
                t = t + .01f;
                transform.RotateAround(axis, angleSmall);

                if (snapCamDown)
                {
                    // Over the same steps, the camera pitches by camAngle toward the body's down
                    // direction.
                    cam.transform.RotateAround(cam.transform.right, camAngleSmall);
                }
            }

            // Clearing spinning lets GravitySwitchTest and UpdateSurfaceTester work again.
            spinning = false;
            shiftingLock = false;
        }
        yield return 0;
    }
}
