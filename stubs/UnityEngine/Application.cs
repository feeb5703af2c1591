// Stand-in for the Unity engine: Application (scenes through EngineHost's builders, data folder, reachability, quit).
namespace UnityEngine
{
	public static class Application
	{
		public static bool isEditor { get { return false; } }
		public static bool runInBackground { get; set; }
		public static string persistentDataPath { get { return EngineHost.DataPath; } }
		public static NetworkReachability internetReachability { get { return EngineHost.Reachability; } }
		public static string loadedLevelName { get { return EngineHost.loadedLevel; } }

		public static bool isLoadingLevel
		{
			get
			{
				foreach (var op in EngineHost.operations)
					if (op.isLevel && !op.isDone)
						return true;
				return false;
			}
		}

		/// <summary>The scene is replaced at the start of the next frame.</summary>
		public static void LoadLevel(string name) { Load(name, 1); }

		/// <summary>The scene is replaced two frames on; progress rises meanwhile.</summary>
		public static AsyncOperation LoadLevelAsync(string levelName) { return Load(levelName, 2); }

		static AsyncOperation Load(string name, int frames)
		{
			var op = new AsyncOperation(frames, delegate { EngineHost.LoadScene(name); });
			op.isLevel = true;
			return op;
		}

		/// <summary>The device would open it; here it is logged.</summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

		/// <summary>Sets EngineHost.QuitRequested and sends OnApplicationQuit.</summary>
		public static void Quit() { EngineHost.Quit(); }
	}
}
