using UnityEngine;

/// <summary>
/// Plain popup without animation: Show and Hide switch its object on and off.
/// </summary>
public class Popup : MonoBehaviour
{
	protected virtual void Start()
	{
	}

	public virtual void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
