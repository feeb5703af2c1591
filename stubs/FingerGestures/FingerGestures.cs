// Stand-in for the FingerGestures plug-in: fingers, and the host side that delivers a swipe as OnFingerMove.
using UnityEngine;

public class FingerGestures
{
	public class Finger
	{
		public Vector2 Position { get; set; }
		public Vector2 PreviousPosition { get; set; }

		public Vector2 DeltaPosition
		{
			get { return Position - PreviousPosition; }
		}
	}

	/// <summary>
	/// Host side: a finger moves over target (a rightward stroke of 60 screen pixels, unless from and to
	/// are given). Every active object in the scene gets the OnFingerMove message, with
	/// a FingerMotionEvent whose Selection is target, or null when target has no enabled collider
	/// (a raycast finds only those); the handlers filter on Selection.
	/// </summary>
	public static void Swipe(GameObject target)
	{
		Swipe(target, new Vector2(-30, 0), new Vector2(30, 0));
	}

	public static void Swipe(GameObject target, Vector2 from, Vector2 to)
	{
		var e = new FingerMotionEvent(new Finger { PreviousPosition = from, Position = to }, Selectable(target) ? target : null);
		foreach (var gameObject in Object.FindObjectsOfType<GameObject>())
		{
			gameObject.SendMessage("OnFingerMove", e, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>Host side: a finger's raycast finds target (it has an enabled collider).</summary>
	public static bool Selectable(GameObject target)
	{
		Collider collider = target != null ? target.GetComponent<Collider>() : null;
		return collider != null && collider.enabled;
	}
}
