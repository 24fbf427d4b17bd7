/*
 * When the player enters this object's trigger, it plays its sound and particles and hides the
 * giant crow one second later. It then spawns a flock of crows and sends each one to a trinket
 * found in the scene. It also registers with the CrowTrigger under the player, so each unoccupied
 * trinket the player comes near pulls the next crow in turn. Every 10 to 22 seconds a roaming loop
 * sends a crow to a free trinket far from the player. A crow that is idle near the player asks for
 * a new target through DispatchRequest.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class CrowDirector : MonoBehaviour {

	/// <summary>
	/// Setup uses the same counter to index trinketList, so crow i starts at trinket i.
	/// </summary>
	int crowCount = 9;
	List<CrowNew> crowList = new List<CrowNew>();
	/// <summary>
	/// Round-robin index into crowList, used by DispatchTo(trinket) and as the fallback in
	/// GetIdleCrow.
	/// </summary>
	int nextCrow = 0;

	public CrowNew crowPrefab;
	public Transform player;
	trinketCollector[] trinketList;
	public SkinnedMeshRenderer giantCrow;
	
	void Start () {
	}
	
	void OnTriggerEnter(Collider c)
	{
		if(c.tag == "Player")
			StartCoroutine(Explode());
	}
	
	IEnumerator Explode()
	{
		audio.Play();
		// Turning the trigger off stops later player contacts from starting Explode again.
		collider.enabled = false;
		particleSystem.Play();
		yield return new WaitForSeconds(1.0f);
		
		giantCrow.enabled = false;
		// Setup and Roaming run side by side: Setup spawns its crows over about 0.9 s, and Roaming
		// first waits at least 10 s.
		StartCoroutine(Setup());
		StartCoroutine(Roaming());
	}
	
	IEnumerator Setup () {
		trinketList = Object.FindObjectsOfType(typeof(trinketCollector)) as trinketCollector[];
		
		player = GameObject.FindGameObjectWithTag("Player").transform;
		CrowTrigger ct = player.Find("CrowTrigger").GetComponent<CrowTrigger>();
		ct.DirectorRegister(this);
		ct.enableTrigger = true;
		
		for (int i = 0; i < crowCount; i++) {
			CrowNew c = Instantiate(crowPrefab, transform.position, Quaternion.identity)  as CrowNew;
			c.DirectorRegister(this);
			// Only the first crow calls, so nine crows spawned 0.1 s apart do not all sound at
			// once.
			if(i == 0)
				c.FlyTo(trinketList[i],true);
			else
				c.FlyTo(trinketList[i],false);
			
			crowList.Add(c);
			yield return new WaitForSeconds(0.1f);
		}
	}

	IEnumerator Roaming() {
		while(true)
		{
			yield return new WaitForSeconds(Random.Range(10f,22f));
			
			DispatchRandom();
		}
	}
	
	void DispatchRandom()
	{
		DispatchTo( GetIdleCrow(), GetRandomDispatch() );
	}
	
	public void DispatchRequest(CrowNew crow)
	{
		DispatchTo(crow, GetRandomDispatch());
	}
	
	public void DispatchTo(trinketCollector t)
	{
		DispatchTo( crowList[nextCrow], t );
		nextCrow ++;
		
		// With 9 crows, the index goes from 8 back to 0.
		if(nextCrow > crowList.Count - 1)
		{
			nextCrow = 0;
		}
	}
	
	void DispatchTo(CrowNew crow, trinketCollector t)
	{
		// t is null when GetRandomDispatch finds no suitable trinket, and then no crow moves.
		if(t != null)
			crow.FlyTo(t);
	}
	
	CrowNew GetIdleCrow()
	{
		// The loop keeps the last idle crow that passes. The distance limit is rolled again for
		// each crow, so a crow 60 units away passes only when the roll is below 60. If no crow
		// passes, crowList[nextCrow] is used.
		CrowNew returnCrow = crowList[nextCrow];
		foreach(CrowNew c in crowList)
		{
			if( c.isIdle && (Vector3.Distance(player.position, c.transform.position) > Random.Range(20f,100f)) )
			{
				returnCrow = c;
			}
		}
		return returnCrow;
	}
	
	trinketCollector GetRandomDispatch()
	{
		foreach(trinketCollector t in trinketList)
		{
			// Returns the first trinket in FindObjectsOfType order that exists, is unclaimed and
			// is farther than a fresh random 40 to 150 units.
			if(t != null && !t.occupiedCrow && (Vector3.Distance(player.position, t.transform.position) > Random.Range(40f,150f) ))
			{
				return t;
			}
		}
		return null;
	}
}
