/*
 * Records each child's starting position and rotation. When the player enters the trigger, it
 * registers itself with Logic, turns its trigger off, and enables gravity on every piece and wakes
 * it. reset puts each piece back, stops it, turns gravity off and re-enables the trigger, so the
 * puzzle can fire again.
 */
using UnityEngine;
using System.Collections;

public class puzzleActivator : MonoBehaviour {
	
	public bool isActive = false;
	
	/// <summary>
	/// The three lists run in parallel: entry a in each refers to the same child, in the order
	/// Start fills them.
	/// </summary>
	System.Collections.ArrayList puzzlePieces = new System.Collections.ArrayList();
	System.Collections.ArrayList originalRotations = new System.Collections.ArrayList();
	System.Collections.ArrayList originalPositions = new System.Collections.ArrayList();
	
	void Start () {
		foreach ( Transform child in this.transform )
		{
			puzzlePieces.Add(child.gameObject);
		}
		
		foreach(GameObject p in puzzlePieces)
		{
			originalRotations.Add(p.transform.rotation);
			originalPositions.Add(p.transform.position);
		}
	}
	
	public void reset()
	{
		int a = 0;
		foreach(GameObject p in puzzlePieces)
		{
			p.transform.position = (Vector3)originalPositions[a];
			p.transform.rotation = (Quaternion)originalRotations[a];
			p.rigidbody.velocity = Vector3.zero;
			p.rigidbody.angularVelocity = Vector3.zero;
			// With gravity off, the pieces stay at their stored pose until activateObjects turns
			// it on again.
			p.rigidbody.useGravity = false;
			a++;
		}
		collider.enabled = true;
	}

	public void wake()
	{
		foreach(GameObject p in puzzlePieces)
		{
			p.rigidbody.WakeUp();
		}
	}
	
	public void activateObjects()
	{
		Logic lo = GameObject.Find("LOGIC").GetComponent<Logic>();
		lo.saveActivator(this);
		
		collider.enabled = false;
		
		foreach(GameObject p in puzzlePieces)
		{
			p.rigidbody.useGravity = true;
		}
		
		wake();
	}
	
	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.tag == "Player")
		{
			activateObjects();
		}
	}
}
