/*
 * Plays the sound named by the sound field through AudioManager when Play is called.
 */
using UnityEngine;

public class PlaySound : MonoBehaviour
{
	public string sound;

	public void Play()
	{
		AudioManager.PlaySound(sound);
	}
}
