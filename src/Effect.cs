using UnityEngine;

/// <summary>
/// Pooled visual effect shown over the reels; Use takes it from the pool and Free returns it.
/// </summary>
public class Effect : MonoBehaviour, IPoolable
{
	[SerializeField]
	protected string hideSound;

	public bool FreeToUse { get; protected set; }

	public GameObject Prefab { get; set; }

	public virtual float Duration
	{
		get { return 0; }
	}

	public virtual void Use()
	{
		gameObject.SetActive(true);
		FreeToUse = false;
	}

	public void Free()
	{
		gameObject.SetActive(false);
		FreeToUse = true;
	}

	public virtual void PlayDefault()
	{
	}

	/// <summary>
	/// Without an animation the effect goes back to the pool at once.
	/// </summary>
	public virtual void Hide()
	{
		AudioManager.PlaySound(hideSound);
		Free();
	}

	public virtual void Idle()
	{
	}
}
