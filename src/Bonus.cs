/*
 * Base for bonus items that are hidden rather than released when hit. Despawn turns off the fruit
 * and projector children, the collider and the trail. Update marks the item visible once it enters
 * the viewport. When its trail then leaves the screen, ResetState restores those parts, returns
 * the item to the pool and parks it below the screen.
 */
using UnityEngine;


public abstract class Bonus : Fruit
{
	#region Fields

	public ParticleSystem Trail;
	public bool isVisible = false;
	public bool rendererIsVisible;

	/// <summary>
	/// Viewport point half a screen height below the bottom edge, where ResetState parks pooled
	/// items.
	/// </summary>
	public Vector3 ViewportOutScreen = new Vector3(0f, -0.5f, 0f);

	private Camera cameraCached;
	private Collider colliderCached;
	private Renderer trailRenderer;

	#endregion


	#region HasMethods

	protected override void Start()
	{
		base.Start();
		trailRenderer = Trail.GetComponent<Renderer>();
		colliderCached = GetComponent<Collider>();
		cameraCached = Camera.main;
	}

	protected override void Despawn()
	{
		FruitTransform.gameObject.SetActive(false);
		ProjectorTransform.gameObject.SetActive(false);
		colliderCached.enabled = false;
		Trail.Stop();
	}

	/// <summary>
	/// Clears the trail particles left from the previous use before restarting the trail.
	/// </summary>
	private void OnSpawned()
	{
		Trail.Clear();
		Trail.Play();
	}

	private void Update()
	{
		rendererIsVisible = trailRenderer.isVisible;

		if (!isVisible)
		{
			Vector3 viewport = cameraCached.WorldToViewportPoint(transformCached.position);
			// Viewport coordinates run from 0 to 1. Because x is capped at 0.99, an item at the
			// far right edge is not counted as visible.
			if (!isVisible && viewport.x > 0f && viewport.x < 0.99f && viewport.y < 1f && viewport.y > 0f)
			{
				isVisible = true;
			}
		}

		// Despawns only after the item has been seen on screen, so an item thrown from off-screen
		// isn't recycled before it appears.
		if (isVisible && !trailRenderer.isVisible)
		{
			ResetState();
		}
	}

	private void ResetState()
	{
		isVisible = false;
		colliderCached.enabled = true;
		FruitTransform.gameObject.SetActive(true);
		ProjectorTransform.gameObject.SetActive(true);
		PathologicalGames.PoolManager.Pools[Const.FRUITS].Despawn(transformCached);
		transformCached.position = cameraCached.ViewportToWorldPoint(ViewportOutScreen);
	}

	#endregion
}
