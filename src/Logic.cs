using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The LOGIC object's component: keeps the checkpoint, the puzzle in play and the souvenirs
/// collected, and puts the player back at the checkpoint on "Reset".
/// </summary>
public class Logic : MonoBehaviour
{
    public List<trinketCollector> trinkets = new List<trinketCollector>();

    Transform player;
    Vector3 savedPosition;
    Quaternion savedRotation;
    Vector3 savedGravity;
    puzzleActivator activator;

    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player").transform;
        // The level's start is the first checkpoint.
        savePosition();
    }

    void Update()
    {
        if (Input.GetButtonDown("Reset"))
            loadPosition();
    }

    public void savePosition()
    {
        savedPosition = player.position;
        savedRotation = player.rotation;
        savedGravity = Physics.gravity;
    }

    public void loadPosition()
    {
        player.position = savedPosition;
        player.rotation = savedRotation;
        Physics.gravity = savedGravity;
        player.rigidbody.velocity = Vector3.zero;
        if (activator != null)
            activator.reset();
    }

    public void saveActivator(puzzleActivator p)
    {
        activator = p;
    }

    /// <summary>
    /// Wakes the pieces of the puzzle in play, so that they feel a new gravity.
    /// </summary>
    public void updatePhysicalObjects()
    {
        if (activator != null)
            activator.wake();
    }

    public void AddTrinket(trinketCollector t)
    {
        trinkets.Add(t);
    }
}
