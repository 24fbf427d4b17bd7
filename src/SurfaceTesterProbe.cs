/*
 * Reports through wallTouch whether the probe overlaps a trigger. vetoMode inverts it, so a veto
 * probe reads true only while it is clear, and SurfaceTester requires every probe to read true.
 */
using UnityEngine;

public class SurfaceTesterProbe : MonoBehaviour
{
    public bool wallTouch = false;
    public bool vetoMode = false;

    void Awake()
    {
        // A veto probe starts out passing, before any contact.
        if (vetoMode == true)
            wallTouch = true;
    }

    void OnTriggerEnter()
    {
        if (vetoMode == false)
            wallTouch = true;
        else
            wallTouch = false;
    }

    void OnTriggerStay()
    {
        // Stay restates the same value as Enter on each physics step while the overlap lasts.
        if (vetoMode == true)
            wallTouch = false;

        if (vetoMode == false)
            wallTouch = true;
    }

    void OnTriggerExit()
    {
        if (vetoMode == false)
            wallTouch = false;
        else
            wallTouch = true;
    }

}
