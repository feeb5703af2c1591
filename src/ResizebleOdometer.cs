using System.Globalization;
using UnityEngine;

/// <summary>
/// Counter label that counts up from zero to the number it is given over AnimationTime seconds.
/// </summary>
public class ResizebleOdometer : MonoBehaviour
{
	[SerializeField]
	protected UILabel label;

	[SerializeField]
	protected float animationTime = 1;

	private long target;
	private float elapsed;

	public float AnimationTime
	{
		set { animationTime = value; }
	}

	public void ShowNumber(long value)
	{
		target = value;
		elapsed = 0;
		UpdateLabel();
	}

	protected void Update()
	{
		if (elapsed < animationTime)
		{
			elapsed += Time.deltaTime;
			UpdateLabel();
		}
	}

	private void UpdateLabel()
	{
		var part = animationTime > 0 ? Mathf.Clamp01(elapsed / animationTime) : 1;
		label.text = ((long)(target * part)).ToString(CultureInfo.InvariantCulture);
	}
}
