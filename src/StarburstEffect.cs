using UnityEngine;

/// <summary>
/// Turns on soft clipping of its panel while the effect is in use and turns it off again when the
/// effect hides.
/// </summary>
public class StarburstEffect : AnimationEffect
{
	[SerializeField]
	protected UIPanel clippingPanel;

	public override void Hide()
	{
		base.Hide();
		clippingPanel.clipping = UIDrawCall.Clipping.None;
	}

	public override void Use()
	{
		base.Use();
		clippingPanel.clipping = UIDrawCall.Clipping.SoftClip;
	}
}
