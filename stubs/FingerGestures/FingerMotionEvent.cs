// Stand-in for the FingerGestures plug-in: the event of a finger moving over an object.
using UnityEngine;

public class FingerMotionEvent
{
	public FingerGestures.Finger Finger { get; private set; }
	public GameObject Selection { get; private set; }

	public FingerMotionEvent(FingerGestures.Finger finger, GameObject selection)
	{
		Finger = finger;
		Selection = selection;
	}
}
