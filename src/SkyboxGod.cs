using UnityEngine;

public class SkyboxGod : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
        // Degrees per frame, so the spin speed follows the frame rate.
        transform.Rotate(rotateVector);
	}

    public Vector3 rotateVector;
}
