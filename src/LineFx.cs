/*
 * Starts or stops every assigned particle system together, and caches its transform for callers
 * that move it often.
 */
using UnityEngine;

public class LineFx : MonoBehaviour
{
	[SerializeField]
	protected ParticleSystem[] particles;

	private Transform cachedTransform;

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

	public void Show()
	{
		foreach (var particle in particles)
		{
			particle.Play();
		}
	}

	public void Hide()
	{
		foreach (var particle in particles)
		{
			particle.Stop();
		}
	}
}
