namespace Offers
{
	/// <summary>
	/// Makes sure an offer's asset bundle is loaded; Finished is set when it is, with Error null or
	/// empty on success.
	/// </summary>
	public class CheckAssetBundleAction : ExecutingAction
	{
		private readonly string bundleUrl;
		private readonly ResourcesManager resources;

		public CheckAssetBundleAction(string bundleUrl, ResourcesManager resources)
		{
			this.bundleUrl = bundleUrl;
			this.resources = resources;
		}

		public bool Finished { get; private set; }

		public string Error { get; private set; }

		public override void Execute()
		{
			if (resources.IsAssetBundleNeedToBeLoaded(bundleUrl))
			{
				resources.AssetBundleLoaded += Resources_AssetBundleLoaded;
				resources.LoadAssetBundle(bundleUrl);
			}
			else
			{
				Finish(null);
			}
		}

		private void Resources_AssetBundleLoaded(object sender, LoadAssetBundleEventArgs e)
		{
			if (e.AssetBundleName == bundleUrl)
			{
				resources.AssetBundleLoaded -= Resources_AssetBundleLoaded;
				Finish(e.Error);
			}
		}

		private void Finish(string error)
		{
			Error = error;
			Finished = true;
			InvokeNextActions();
		}
	}
}
