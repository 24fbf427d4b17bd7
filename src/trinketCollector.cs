/*
 * A souvenir pickup. On first player contact it hides its renderer and trigger, shows its text,
 * reports itself to Logic and can save the position. It then fades the text from clear to
 * textColor over about one second. After that, Update sets the text alpha by camera distance.
 * Crows set occupiedCrow when they fly here, and the director and CrowTrigger read it.
 */
using UnityEngine;
using System.Collections;

public class trinketCollector : MonoBehaviour {
	
	public Texture2D souvenirIcon;
	public string narrativeTextLine = "Ah! Another Souvenir.";
	public bool savePosition = true;
	public float distanceToStartFadeIn = 20f;
	public Color textColor = Color.white;
	
	[System.NonSerialized] public bool occupiedCrow = false;
	bool activated = false;
	TextMesh textMesh;
	Transform effects;
	Logic logic;
	
	void Start () {
		// Zero counts as unset, since the fade in Update divides by this distance.
		if(distanceToStartFadeIn == 0) distanceToStartFadeIn = 20f;
		
		if(!souvenirIcon)
			Debug.LogError("ERROR! Souvenir without a souvenirIcon! ("+narrativeTextLine+")... if you just want floating text, then use _NewNarrativeText prefab instead.");
		effects = transform.Find("Effects").transform;
		textMesh = transform.Find("Text Mesh").GetComponent<TextMesh>();
		textMesh.renderer.enabled = false;
		
		logic = GameObject.Find("LOGIC").GetComponent<Logic>();
		
		if(souvenirIcon)
			particleSystem.renderer.material.mainTexture = souvenirIcon;
		
		textMesh.text = narrativeTextLine;
	}
	
	void Update () {
		
		
		// The text faces the camera every frame, even before activation.
		textMesh.transform.LookAt(Camera.main.transform);
		if(activated)
		{
			// Example: with 20 and the camera 5 away, alpha is (20 - 5) / 20 = 0.75. At 20 or more
			// the colour is left as it was.
			float maxDistance = distanceToStartFadeIn;
			float dist = Vector3.Distance(transform.position, Camera.main.transform.position);
			if(dist < maxDistance)
			{
				Color newC = new Color(textColor.r,textColor.g,textColor.b,Mathf.Clamp(((maxDistance - dist) / maxDistance) , 0 , maxDistance ));
				textMesh.renderer.material.SetColor("_Color",newC);
			}	
		}	
	}
	
	void OnTriggerEnter(Collider other)
	{
		// activated becomes true only after the fade, but the trigger is turned off at once, so
		// this branch runs once.
		if(other.gameObject.tag == "Player" && !activated)
		{
			StartCoroutine(AltalixFade());
			collider.enabled = false;
			textMesh.renderer.enabled = true;
			renderer.enabled = false;
			logic.AddTrinket(this);
			if(savePosition)
			{
				logic.savePosition();
			}
		}
	}
	
	//Displays the relevant trinket text
	IEnumerator AltalixFade()
	{
        float t = 0;
		effects.audio.PlayOneShot(effects.audio.clip);

        while(t<1.0f)
        {
            // t grows by deltaTime each frame, so the fade takes about one second.
            t += Time.deltaTime / 1;
            textMesh.renderer.material.SetColor("_Color",Color.Lerp(Color.clear,textColor,t));
            yield return 0;
        }
		// The fade is done, and Update now controls the alpha.
		activated = true;

		effects.gameObject.active = false;
	}
}
