// Stand-in for NGUI: UIButton, whose onClick list a tap runs.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	public bool isEnabled = true;

	/// <summary>
	/// Not NGUI API: the host's tap. Runs onClick when the button is enabled and its object is
	/// active; returns whether it ran.
	/// </summary>
	public bool Tap()
	{
		if (!isEnabled || !enabled || !gameObject.activeInHierarchy)
		{
			return false;
		}
		EventDelegate.Execute(onClick);
		return true;
	}
}
