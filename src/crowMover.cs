/*
 * After moveTo is called, the crow travels through pathPoints in order at crowSpeed units per
 * frame. It turns toward each point's rotation by up to 2 degrees per frame and stops after the
 * last point.
 */
using UnityEngine;

public class crowMover : MonoBehaviour 
{
	public GameObject[] pathPoints;
	int currentPoint;
	Vector3 start,end;
	Quaternion nextRotation;
	bool MOVING = false;
	
	public float crowSpeed  = 1.3f;
	
	void Start () 
	{
		
	}
	
	void Update()
	{
		if(MOVING)
		{
			end = pathPoints[currentPoint].transform.position;
			nextRotation = pathPoints[currentPoint].transform.rotation;
			
			transform.position = Vector3.MoveTowards(transform.position, end, crowSpeed);
			transform.rotation = Quaternion.RotateTowards (transform.rotation,nextRotation, 2.0f);
			
			// Exact equality holds because MoveTowards lands exactly on end once within one step.
			if(transform.position == end)
			{	
				currentPoint++;
				if(currentPoint >= pathPoints.Length)
				{ 
					MOVING = false;
					
				}
			}			
		}
	}
	
	public void moveTo()
	{
		MOVING = true;
		currentPoint = 0;
	}
}
