namespace Offers
{
	/// <summary>
	/// Where an offer's view lives: the prefab's name inside the asset bundle at that url.
	/// </summary>
	public class PrefabData
	{
		public string prefabName;
		public string aseetBundleUrl;
		public int aseetBundleVersion;
	}
}
