/*
 * Moves one crow straight at its target trinket by a fixed step each frame, turning to face it,
 * and marks it idle on arrival. While idle it queues random pecks. Whenever the player is inside
 * its trigger while it is idle, it asks the director for a new trinket. FlyTo claims the new
 * trinket through occupiedCrow and frees the old one, so the director's dispatch search skips
 * trinkets that are held.
 */
using UnityEngine;
using System.Collections;

public class CrowNew : MonoBehaviour {
	
	CrowDirector director;
	/// <summary>
	/// Units per frame, not scaled by deltaTime, so flight speed follows frame rate.
	/// </summary>
	float crowSpeed = 0.5f;
	float crowTurnSpeed = 1.0f;
	public trinketCollector target;
	public bool isIdle = false;
	
	CrowModel model;
	bool enableAnimations = true;
	
	float nextPeckTime = 0;
	bool playerIsNearMe = false;
	
	void Start()
	{
		model = transform.Find("model").GetComponent<CrowModel>();
		model.animation["fly"].speed = 4.0f;
		model.animation["takeOff"].speed = 2.7f;
		model.animation["land"].speed = 1.3f;
	}
	
	public void DirectorRegister(CrowDirector d)
	{
		director = d;
	}
	
	void Update () {

		if(!isIdle)
		{
			// Exact equality works because MoveTowards places the crow exactly on the target once
			// it is within one step.
			if(transform.position != target.transform.position)
			{
				transform.position = Vector3.MoveTowards(transform.position, target.transform.position, crowSpeed);
				Quaternion lookTo = Quaternion.LookRotation(target.transform.position - transform.position );
				transform.rotation = Quaternion.Slerp(transform.rotation, lookTo, Time.deltaTime * crowTurnSpeed);
			}
			else
			{
				isIdle = true;
				Land();
			}
			Debug.DrawLine(transform.position, target.transform.position, Color.black);
		}
		else
		{
			if(Time.time > nextPeckTime)
			{
				if(enableAnimations)
				 	Peck(Random.Range(1,3));
				// The next peck comes 2 to 14 seconds from now.
				nextPeckTime = Time.time + Random.Range(2f,14f);
			}
		}
		
		// This runs every frame while both hold. If the director finds no free trinket, the crow
		// stays idle and asks again next frame.
		if(isIdle && playerIsNearMe)
		{
			director.DispatchRequest(this);
		}
	}
	
	void Peck(int pecks)
	{
		// Random.Range(1,3) gives 1 or 2, so this queues 1 or 2 pecks before idle.
		for(int i=0;i<pecks;i++)
		{
			model.ChangeAnim("peck",true);
		}
		
		model.ChangeAnim("idle",true);
	}
	
	public void FlyTo(trinketCollector trinketTarget, bool doCall = true)
	{
		isIdle = false;
		if(doCall)
			audio.Play();
		
		// Frees the previous trinket so the director can hand it out again.
		if(target)
			target.occupiedCrow = false;
			
		target = trinketTarget;
		target.occupiedCrow = true;
		
		if(enableAnimations)
			StartCoroutine(FlyToCoroutine());
	}
	
	IEnumerator FlyToCoroutine()
	{
		// FlyTo can run right after Instantiate, before Start has set model. Waiting one frame
		// lets Start run first.
		yield return 0;
		model.ChangeAnim("takeOff",0.1f);
		model.ChangeAnim("fly",true);
	}
	
	void Land()
	{
		// If the player is already near on arrival, the crow skips landing and asks for a new
		// target at once.
		if(!playerIsNearMe && enableAnimations)
			LandCoroutine();
		else
			director.DispatchRequest(this);
	}
	
	void LandCoroutine()
	{
		model.ChangeAnim("land");
		model.ChangeAnim("idle",true);
	}
	
	void OnTriggerEnter(Collider other)
    {
		if (other.tag == "Player")
		{
			playerIsNearMe = true;
		}
	}
	
	void OnTriggerExit(Collider other)
    {
		if (other.tag == "Player")
		{
			playerIsNearMe = false;
		}
	}
}
