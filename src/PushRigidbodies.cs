using UnityEngine;

/// <summary>
/// Lets the character controller shove objects tagged Pushable and wakes them when gravity changes.
/// </summary>
public class PushRigidbodies : MonoBehaviour
{

    // push power
    private float pushPower = 2.0f;
    private Vector3 previousGravity;
    private GameObject[] pushables;
    private bool updatePushables = true;

    void Awake()
    {
        // Looked up once, so objects tagged later are not woken.
        pushables = GameObject.FindGameObjectsWithTag("Pushable");
    }

	void LateUpdate()
    {
        if (!updatePushables)
            return;
        // Sleeping bodies ignore a new gravity until woken, so all of them are woken on each
        // change.
        if (previousGravity != Physics.gravity)
        {
            previousGravity = Physics.gravity;
            WakePushables();
        }
	}

    void WakePushables()
    {
        foreach (GameObject go in pushables)
        {
            go.rigidbody.WakeUp();
        }
    }

    void OnControllerColliderHit(ControllerColliderHit hit)
    {
        // no rigidbody
        Rigidbody body = hit.collider.attachedRigidbody;
        if (body == null || body.isKinematic)
            return;

        // We dont want to push objects below us
        if (hit.moveDirection.y < -0.3)
            return;

        if (hit.collider.tag == "Pushable")
        {
            // Calculate push direction from move direction,
            // we only push objects to the sides never up and down
            Vector3 pushDir = new Vector3(hit.moveDirection.x, 0, hit.moveDirection.z);

            // If you know how fast your character is trying to move,
            // then you can also multiply the push velocity by that.
            body.WakeUp();
            // Apply the push
            body.velocity = pushDir * pushPower;
        }
    }
}
