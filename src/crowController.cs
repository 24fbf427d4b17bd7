/*
 * Runs a string state machine over the crow's legacy Animation clips: idle, then takeOff, then
 * fly, then back to idle. takeOff works only from idle, land only from fly, and peck only in idle,
 * which it leaves unchanged. Once the takeoff clip passes 48% of its normalized time and crowPath
 * is set, Update queues fly and starts crowMover along its path.
 */
using UnityEngine;

public class crowController : MonoBehaviour
{
	public GameObject crow;
	public GameObject crowPath;
	Animation ani;
	AnimationState idle, fly, takeOffState, landState, peckState;
	string currentState;

    void Start()
    {
		currentState = "idle";
		ani = crow.GetComponent<Animation>();
		
		idle = ani["idle"];
		fly =  ani["fly"];
		takeOffState =  ani["takeOff"];
		landState =  ani["land"];
		peckState =  ani["peck"];

		idle.speed = 1.0f;
		fly.speed = 4.0f;
		takeOffState.speed = 2.7f;
		landState.speed = 1.3f;
		peckState.speed = 0.8f;
	}
	
	void Update()
	{
		if(currentState=="takeOff")
		{
			if(crowPath != null)
			{
				// If crowPath is null, the state stays at takeOff and the crow never starts
				// moving.
				if(takeOffState.normalizedTime >= 0.48f)
				{
					ani.PlayQueued("fly");currentState="fly";
					crow.GetComponent<crowMover>().moveTo();
				}
			}
		}
	}
	
	public string getState()
	{ return currentState; }
	
	public void takeOff()
	{
		if(currentState=="idle") 
		{ ani.CrossFade("takeOff");currentState="takeOff"; }
		else Debug.Log("WARNING! Not Idling so can't take off. Crow Controller -> takeOff()");
	}
	
	public void peck()
	{
		if(currentState=="idle") 
		{ Debug.Log("peck 2"); ani.CrossFade("peck"); ani.PlayQueued("idle"); }
		else Debug.Log("WARNING! Not Idling so can't peck. Crow Controller -> peck()");
	}
	
	public void land()
	{
		if(currentState=="fly") 
		{ ani.CrossFade("land"); ani.PlayQueued("idle");currentState="idle" ; }
		else Debug.Log("WARNING! Not flying so can't land. Crow Controller -> land()");
	}
}
