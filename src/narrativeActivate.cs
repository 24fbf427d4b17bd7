using UnityEngine;
using System.Collections;

public class narrativeActivate : MonoBehaviour {
	
	GameObject gtext;
	GUIText textComp;
	public float readTime = 3f;
	public string narrativeTextLine = string.Empty;
	public bool savePosition = false;
	
	void Start()
	{
		gtext = GameObject.Find("LOGIC/NarrativeText");
	}
	
	//Player walks into narrative points and reads texts displayed on GUI. This GUI screen is also used for game instructions in the first level
	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.tag == "Player")
		{
			
			if(GetComponent<AudioSource>() != null)
				GetComponent<AudioSource>().Play();
			
			if(GetComponent<Light>() != null)
				GetComponent<Light>().enabled = false;
			
			// Viewport coordinates: horizontally centred, 60% up the screen.
			gtext.transform.position = new Vector3(0.5f, 0.6f, 0f);
			textComp = gtext.GetComponent<GUIText>();
			textComp.enabled = true;
			textComp.text = narrativeTextLine;
			
			if(savePosition)
			{
				Logic l = GameObject.Find("LOGIC").GetComponent<Logic>();
				l.savePosition();
			}

			StartCoroutine(hideTextAfter(readTime));
		}
	}
	
	IEnumerator hideTextAfter(float seconds)
	{
		yield return new WaitForSeconds(seconds);
		// Another point may have put its own line up since.
		if (textComp.text == narrativeTextLine)
			textComp.enabled = false;
		// Destroys the narrative point, so each line is shown only once.
		Destroy (this.gameObject);
	}
}
