// Stand-in for the Android player's UnitySendMessage: native code sends a string message to a live GameObject by name, delivered at the next frame.
using UnityEngine;

namespace com.unity3d.player
{
	public static class UnityPlayer
	{
		public static void UnitySendMessage(string gameObjectName, string methodName, string message)
		{
			NativeCallbacks.Post(delegate
			{
				GameObject target = GameObject.Find(gameObjectName);
				if (target != null) target.SendMessage(methodName, message);
				else Debug.LogError("UnitySendMessage: no GameObject " + gameObjectName);
			});
		}
	}
}
