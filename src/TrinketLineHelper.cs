/*
 * Each frame turns the object's up axis toward the inverse of gravity by deltaTime × 2.
 */
using UnityEngine;

public class TrinketLineHelper : MonoBehaviour
{
    void Update()
    {
        transform.up = Vector3.Lerp(transform.up, Vector3.Normalize(-Physics.gravity),
            Time.deltaTime * 2f);
    }
}
