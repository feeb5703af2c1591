using UnityEngine;

/// <summary>
/// Places a fruit's shadow projector: the light sits above the middle of the screen, so the shadow
/// shifts outward in proportion to the object's distance from the middle.
/// </summary>
public static class ProjectorHelper
{
	private const float SHIFT = 0.1f;

	public static Vector3 Adjust(Vector3 projectorLocalPosition, Vector3 objectWorldPosition)
	{
		return new Vector3(objectWorldPosition.x * SHIFT, projectorLocalPosition.y, projectorLocalPosition.z);
	}
}
