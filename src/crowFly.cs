/*
 * The player entering this trigger makes the crowController on this object take off.
 */
using UnityEngine;

public class crowFly : MonoBehaviour {

	void OnTriggerEnter(Collider other)
    {
		if (other.tag == "Player")
		{
			GetComponent<crowController>().takeOff();
		}
	}
}
