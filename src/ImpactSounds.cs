/*
 * Plays a random clip from sounds at default volume on every collision.
 */
using UnityEngine;

public class ImpactSounds : MonoBehaviour
{
	public AudioClip[] sounds;
	
	void OnCollisionEnter()
	{
		audio.PlayOneShot(sounds[Random.Range(0,sounds.Length)]);
	}
}
