/*
 * Shows whether the aimed surface accepts a gravity shift. canGravitize is recomputed every Update
 * and is true only when every probe reports wallTouch. When it is true, the reticule turns white
 * and the two projectors counter-rotate; with aiming aids on, the line also scrolls and the spike
 * shows. Otherwise the reticule turns red and the aids are hidden. Awake needs Projector
 * components on both projector transforms and a LineRenderer on projector1.
 */
using UnityEngine;

public class SurfaceTester : MonoBehaviour
{
    bool showReticule = true;
    public bool showAimingAids = false;
    public bool canGravitize = false;
    public SurfaceTesterProbe[] probes;

    public Transform projector1;
    public Transform projector2;
    public Renderer spike;

    Projector proj1;
    Projector proj2;

    LineRenderer line1;
    LineRenderer line2;
    
    void Awake()
    {
        proj1 = projector1.GetComponent<Projector>();
        proj2 = projector2.GetComponent<Projector>();

        line1 = projector1.GetComponent<LineRenderer>();

        // showReticule is still true at this point, so proj1 starts enabled.
        proj1.enabled = showReticule;

        DisplayReticule(true);
    }

	void Update ()
    {
        canGravitize = TestSurface();

        if (canGravitize == true)
        {
            proj1.material.SetColor("_Color", Color.white);
            // The projectors turn 0.06 degrees per frame in opposite directions.
            projector1.RotateAroundLocal(Vector3.forward, -.06f);
            projector2.RotateAroundLocal(Vector3.forward, .06f);
            if (showAimingAids == true)
            {
                line1.material.mainTextureOffset += new Vector2(Time.deltaTime / 1.5f, 0f);
                spike.enabled = true;
                line1.enabled = true;
            }
            else
            {
                line1.enabled = false;
                spike.enabled = false;
            }
        }
        else
        {
            proj1.material.SetColor("_Color", Color.red);
            line1.enabled = false;
            spike.enabled = false;
        }
	}

    public void DisplayReticule(bool state)
    {
        showReticule = state;
        proj2.enabled = showReticule;
    }

    bool TestSurface()
    {
        bool pass = true;
        // An empty probes array leaves pass true.
        foreach (SurfaceTesterProbe p in probes)
        {
            if (p.wallTouch == false)
            { pass = false; break; }
        }
        return pass;
    }


}
