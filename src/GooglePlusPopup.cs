using UnityEngine;

/// <summary>
/// Google+ prompt shown once from level 7; either button closes it.
/// </summary>
public class GooglePlusPopup : AnimatedPopup
{
	[SerializeField]
	protected UIButton okButton;

	[SerializeField]
	protected UIButton closeButton;

	protected override void Start()
	{
		base.Start();
		EventDelegate.Set(okButton.onClick, Hide);
		EventDelegate.Set(closeButton.onClick, Hide);
	}
}
