using UnityEngine;

/// <summary>
/// Spin button of the slot scene. A tap on the enabled button latches Pressed until a game state
/// consumes it.
/// </summary>
public class SpinButtonController : MonoBehaviour
{
	[SerializeField]
	protected UIButton button;

	private bool isButtonEnable;

	public bool Pressed { get; set; }

	public bool IsButtonEnable
	{
		get
		{
			return isButtonEnable;
		}
		set
		{
			isButtonEnable = value;
			if (button != null)
			{
				button.isEnabled = value;
			}
		}
	}

	protected void Start()
	{
		EventDelegate.Set(button.onClick, OnClick);
	}

	private void OnClick()
	{
		if (isButtonEnable)
		{
			Pressed = true;
		}
	}
}
