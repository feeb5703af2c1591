/*
 * A pooled marker that Draw moves to a position and activates, and Free deactivates and flags as
 * available for reuse. Use only clears that flag.
 */
using UnityEngine;

public class Frame : MonoBehaviour, IPoolable
{
	private Transform myTransform;

	public GameObject Prefab { get; set; }

	public bool FreeToUse { get; private set; }

	public void Use()
	{
		FreeToUse = false;
	}

	/// <summary>
	/// The transform is cached on first access and reused after that.
	/// </summary>
	public Transform CachedTransform
	{
		get
		{
			if (myTransform == null)
			{
				myTransform = transform;
			}

			return myTransform;
		}
	}

	public void Free()
	{
		gameObject.SetActive(false);
		FreeToUse = true;
	}

	public void Draw(Vector3 position, float time)
	{
		CachedTransform.position = position;
		gameObject.SetActive(true);
	}
}
