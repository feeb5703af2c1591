/*
 * Quits the application on the frame the Escape key goes down.
 */
using UnityEngine;

public class ESCHandler : MonoBehaviour
{
	void Update ()
	{
		if (Input.GetKeyDown (KeyCode.Escape))
			Application.Quit ();
	}
}
