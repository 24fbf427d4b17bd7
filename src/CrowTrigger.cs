/*
 * Sits under the player. Once the director enables it, each unoccupied trinket it touches is sent
 * to the director, which dispatches the next crow in turn.
 */
using UnityEngine;

public class CrowTrigger : MonoBehaviour {

	CrowDirector director;
	[System.NonSerialized] public bool enableTrigger = false;
	
	public void DirectorRegister(CrowDirector d)
	{
		director = d;
	}
	
	void OnTriggerEnter(Collider c)
	{
		if(c.tag == "Trinket")
		{
			if(enableTrigger)
			{
				trinketCollector t = c.GetComponent<trinketCollector>();
				if(!t.occupiedCrow)
					director.DispatchTo(t);		
			}
		}
	}
}
