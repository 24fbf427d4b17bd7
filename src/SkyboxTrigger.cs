/*
 * Eases the skybox tint and the fog toward this trigger's local values while the player is inside.
 * Once no trigger holds the player, it eases them back to the scene defaults. The defaults are
 * static: a Start that finds defaultFogStart at 0 captures them, and a later Start restores them.
 * triggersHoldingPlayer counts overlapping volumes, so leaving one volume while still in another
 * does not pull the scene back. On quit, the defaults are written back.
 */
using UnityEngine;

public class SkyboxTrigger : MonoBehaviour
{
    static float defaultFogStart;
    static float defaultFogEnd;
    static Color defaultSky;
    static Color defaultFog;
    /// <summary>
    /// How many triggers hold the player; while any does, the others leave the scene to it.
    /// </summary>
    static int triggersHoldingPlayer;

    public Color localSky;
    public Color localFog;
    public float localFogStart;
    public float localFogEnd;

    bool playerInside = false;
    /// <summary>
    /// The Lerp fractions below are Time.deltaTime divided by this, so about a fifth of the
    /// remaining gap closes per second.
    /// </summary>
    float speed = 5;

    // Use this for initialization
    void Start()
    {
        // If the scene's own fog start is 0, every Start captures the defaults again.
        if (defaultFogStart == 0)
        {
            defaultSky = RenderSettings.skybox.GetColor("_Tint");
            defaultFog = RenderSettings.fogColor;
            defaultFogStart = RenderSettings.fogStartDistance;
            defaultFogEnd = RenderSettings.fogEndDistance;
        }
        else
        {
            // Every later instance's Start puts the scene back to the defaults.
            RenderSettings.skybox.SetColor("_Tint", defaultSky);
            RenderSettings.fogColor = defaultFog;
            RenderSettings.fogStartDistance = defaultFogStart;
            RenderSettings.fogEndDistance = defaultFogEnd;
        }
    }

    void OnTriggerEnter(Collider c)
    {
        if (c.tag == "Player")
        {
            playerInside = true;
            // Exit decrements this count, so a player inside two volumes keeps it above 0 until
            // leaving both.
            triggersHoldingPlayer++;
        }
    }

    void OnTriggerExit(Collider c)
    {
        if (c.tag == "Player")
        {
            playerInside = false;
            triggersHoldingPlayer--;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (playerInside)
        {
            // A per-frame Lerp toward a fixed goal approaches it gradually and never lands on it
            // exactly.
            RenderSettings.skybox.SetColor("_Tint", Color.Lerp(RenderSettings.skybox.GetColor("_Tint"), localSky, Time.deltaTime / speed));
            RenderSettings.fogColor = Color.Lerp(RenderSettings.fogColor, localFog, Time.deltaTime / speed);
            RenderSettings.fogStartDistance = Mathf.Lerp(RenderSettings.fogStartDistance, localFogStart, Time.deltaTime / speed);
            RenderSettings.fogEndDistance = Mathf.Lerp(RenderSettings.fogEndDistance, localFogEnd, Time.deltaTime / speed);
        }
        else
        {
            // Runs only while no trigger holds the player and the fog start is away from its
            // default, so the scene stops being touched once it's back.
            if (triggersHoldingPlayer == 0 && RenderSettings.fogStartDistance != defaultFogStart)
            {
                RenderSettings.skybox.SetColor("_Tint", Color.Lerp(RenderSettings.skybox.GetColor("_Tint"), defaultSky, Time.deltaTime / speed));
                RenderSettings.fogColor = Color.Lerp(RenderSettings.fogColor, defaultFog, Time.deltaTime / speed);
                RenderSettings.fogStartDistance = Mathf.Lerp(RenderSettings.fogStartDistance, defaultFogStart, Time.deltaTime / speed);
                RenderSettings.fogEndDistance = Mathf.Lerp(RenderSettings.fogEndDistance, defaultFogEnd, Time.deltaTime / speed);
            }
        }

    }

    void OnApplicationQuit()
    {
        // The skybox material, the fog colour and the fog distances all go back to the captured
        // defaults.
        RenderSettings.skybox.SetColor("_Tint", defaultSky);
        RenderSettings.fogColor = defaultFog;
        RenderSettings.fogStartDistance = defaultFogStart;
        RenderSettings.fogEndDistance = defaultFogEnd;
    }
}
