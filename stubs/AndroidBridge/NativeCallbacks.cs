// Stand-in for native plug-in callbacks reaching the engine: queued, then run on the main loop at the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class NativeCallbacks : MonoBehaviour
{
	private static NativeCallbacks pump;
	private readonly List<Action> queue = new List<Action>();

	internal static void Post(Action callback)
	{
		if (pump == null)
		{
			GameObject go = new GameObject("NativeCallbacks");
			DontDestroyOnLoad(go);
			pump = go.AddComponent<NativeCallbacks>();
		}
		pump.queue.Add(callback);
	}

	private void Update()
	{
		Action[] due = queue.ToArray();
		queue.Clear();
		foreach (Action callback in due) callback();
	}
}
