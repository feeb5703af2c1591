// Stand-in for the Unity engine: AssetBundleRequest (an asset loaded from an AssetBundle).
namespace UnityEngine
{
	public class AssetBundleRequest : AsyncOperation
	{
		readonly Object loaded;

		internal AssetBundleRequest(Object asset) { loaded = asset; }

		public Object asset { get { return loaded; } }
	}
}
