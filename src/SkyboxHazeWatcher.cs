using UnityEngine;

public class SkyboxHazeWatcher : MonoBehaviour
{
    ParticleSystem hazeParticles;
	// Use this for initialization
	void Start ()
    {
        hazeParticles = GetComponent<ParticleSystem>();
	}
	
	// Update is called once per frame
	void Update ()
    {
        Color a = RenderSettings.fogColor;
        // Haze takes the fog color at half brightness and keeps its own alpha.
        Color c = new Color(a.r / 2, a.g / 2, a.b / 2, hazeParticles.startColor.a);
        hazeParticles.startColor = c;
   	}
}
