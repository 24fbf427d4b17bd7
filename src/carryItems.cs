/*
 * Picks up a Trinket-tagged object on collision when nothing is held, and disables its collider.
 * Each Update then keeps it two units ahead, until dropItem re-enables the collider and releases
 * it.
 */
using UnityEngine;

public class carryItems : MonoBehaviour
{
    public GameObject carriedItem;
	
    void Update()
    {
        if (carriedItem != null)
        {
            carriedItem.transform.position = transform.position + (transform.forward * 2);
        }
	}

    public void dropItem()
    {
        // Re-enabling the collider gives the item back its collisions.
        if (carriedItem != null)
            carriedItem.collider.enabled = true;
        carriedItem = null;
    }

    void OnCollisionEnter(Collision collision)
    {
        // The held item's collider is off, so touching other trinkets cannot swap it.
        if (collision.gameObject.tag == "Trinket" && carriedItem == null)
        {
            carriedItem = collision.gameObject;
            carriedItem.collider.enabled = false;
        }
    }
}
