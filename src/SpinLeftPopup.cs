using System.Collections;
using UnityEngine;

/// <summary>
/// Free-spin notice shown on each free spin; it hides by itself after showTime seconds.
/// </summary>
public class SpinLeftPopup : AnimatedPopup
{
	[SerializeField]
	protected float showTime = 1.5f;

	public override void Show()
	{
		base.Show();
		StopAllCoroutines();
		StartCoroutine(HideLater());
	}

	private IEnumerator HideLater()
	{
		yield return new WaitForSeconds(showTime);
		Hide();
	}
}
