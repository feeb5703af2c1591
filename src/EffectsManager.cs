using UnityEngine;

/// <summary>
/// Scene-wide pool of named effects; effects are created as its children, so they do not scroll
/// with the reels.
/// </summary>
public class EffectsManager : MonoBehaviour
{
	[SerializeField]
	protected GameObject[] effects;

	private readonly Pool<Effect> pool = new Pool<Effect>(8);
	private Transform cachedTransform;

	public static EffectsManager Instance { get; private set; }

	public Transform CachedTransform
	{
		get
		{
			if (cachedTransform == null)
			{
				cachedTransform = transform;
			}

			return cachedTransform;
		}
	}

	protected void Awake()
	{
		Instance = this;
	}

	protected void OnDestroy()
	{
		Instance = null;
	}

	/// <summary>
	/// Hands out a free instance of the effect prefab with that name, already in use.
	/// </summary>
	public Effect ShowEffect(string effectName)
	{
		foreach (var prefab in effects)
		{
			if (prefab.name == effectName)
			{
				return pool.GetObject(prefab, gameObject);
			}
		}

		return null;
	}
}
