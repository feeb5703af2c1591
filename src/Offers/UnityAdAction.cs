namespace Offers
{
	/// <summary>
	/// In-house advert of the promoted ("sync") game: the texture element shows its icon, and the
	/// button launches it, which counts as converted.
	/// </summary>
	public class UnityAdAction : OfferPopupAction
	{
		public UnityAdAction(ActionData data, UIElement[] elements)
			: base(data, elements)
		{
			InitializeButton("ButtonId", Launch);
			var info = BaseGenericSingleton<SlibBridge>.Instance.LastSyncInfo;
			var textureObject = GetGameObjectFromContext("TextureId");
			if (info != null && textureObject != null)
			{
				textureObject.GetComponent<UITexture>().mainTexture = info.texture;
			}
		}

		private void Launch()
		{
			BaseGenericSingleton<SlibBridge>.Instance.LaunchSync(true);
			OnProcessed(new OfferActionEventArgs(null, 1, 1));
		}
	}
}
