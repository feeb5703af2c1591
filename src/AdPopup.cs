using UnityEngine;

/// <summary>
/// Advert of the promoted ("sync") game shown in a section of the slot screen, e.g. the bet panel.
/// Install launches the game; close hides the advert.
/// </summary>
public class AdPopup : AnimatedPopup
{
	[SerializeField]
	protected UIButton installButton;

	[SerializeField]
	protected UIButton closeButton;

	[SerializeField]
	protected UILabel nameLabel;

	[SerializeField]
	protected UITexture texture;

	protected override void Start()
	{
		base.Start();
		EventDelegate.Set(installButton.onClick, Install);
		EventDelegate.Set(closeButton.onClick, Hide);
	}

	public bool IsSyncDataReady()
	{
		return BaseGenericSingleton<SlibBridge>.Instance.IsSyncDataReady();
	}

	/// <summary>
	/// animated plays the show clip; withTexture also puts the game's icon on the advert. The mode
	/// names the section; this popup already sits in it.
	/// </summary>
	public void Show(bool animated, AdShowingMode mode, bool withTexture)
	{
		var info = BaseGenericSingleton<SlibBridge>.Instance.LastSyncInfo;
		if (info != null)
		{
			nameLabel.text = info.name;
			if (withTexture)
			{
				texture.mainTexture = info.texture;
			}
		}

		var clip = showAnimationName;
		if (!animated)
		{
			showAnimationName = null;
		}

		Show();
		showAnimationName = clip;
	}

	private void Install()
	{
		BaseGenericSingleton<SlibBridge>.Instance.LaunchSync(true);
		Hide();
	}

	public enum AdShowingMode
	{
		Bet
	}
}
