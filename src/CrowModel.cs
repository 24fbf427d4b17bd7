/*
 * Bobs the crow model up and down while its parent CrowNew is flying, holds it at its starting
 * height while idle, and passes animation requests to the legacy Animation component.
 */
using UnityEngine;

public class CrowModel : MonoBehaviour {

	CrowNew crowMain;
	float midpoint;
	float offset;
	
	void Awake () {
		crowMain = transform.parent.GetComponent<CrowNew>();
		midpoint = transform.localPosition.y;
		// The random phase keeps crows from bobbing in step. The sine runs at 5 rad/s and moves
		// ±0.15 units around midpoint.
		offset = Random.Range(0f,10f);
	}
	
	void Update () {
		
		if(!crowMain.isIdle)
			transform.localPosition = new Vector3(transform.localPosition.x, midpoint + Mathf.Sin((Time.time + offset) * 5.0f) * 0.15f, transform.localPosition.z );
		else
			transform.localPosition = new Vector3(transform.localPosition.x, midpoint, transform.localPosition.z );
		
	}
	
	public void ChangeAnim(string s, float t)
	{
		animation.CrossFade(s,t);
	}
	
	public void ChangeAnim(string s, bool isQued = false)
	{
		if(isQued)
			animation.PlayQueued(s);
		else
			animation.CrossFade(s);
	}
}
