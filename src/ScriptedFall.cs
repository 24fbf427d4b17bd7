using UnityEngine;

public class ScriptedFall : MonoBehaviour
{
    void OnTriggerEnter(Collider c)
    {
        if (c.tag == "Player")
        {
            // Sets gravity, damps velocity, places the player 1.5 units above the trigger when
            // scriptedTeleport is set, then turns the view so the floor faces against the new gravity.
            Physics.gravity = scriptedGravity;
            Rigidbody r = c.GetComponent<Rigidbody>();
            // Adds a force of 0.75 times velocity, opposite to it.
            r.AddForce(r.velocity * -.75f);
            if (scriptedTeleport)
                c.transform.position = transform.position + (transform.up * 1.5f);
            if (fireOnce)
                collider.enabled = false;
            if (checkpoint)
                GameObject.Find("LOGIC").GetComponent<Logic>().savePosition();

            c.GetComponent<Vvvvvv>().GroundNormalRotate(-scriptedGravity.normalized);
        }
    }

    public Vector3 scriptedGravity;

    public bool scriptedTeleport = true;
    public bool checkpoint = true;
    public bool fireOnce = true;

    void OnDrawGizmos()
    {
        // Draws a one-unit line along the scripted gravity.
        Gizmos.DrawLine(transform.position, transform.position + Vector3.Normalize(scriptedGravity));
    }
}
