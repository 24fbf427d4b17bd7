/*
 * Saves the position through LOGIC's Logic on any trigger entry, then destroys itself.
 */
using UnityEngine;

public class SavePoint : MonoBehaviour
{

    void OnTriggerEnter(Collider other)
    {
        GameObject.Find("LOGIC").GetComponent<Logic>().savePosition();
        Destroy(gameObject);
    }
}
