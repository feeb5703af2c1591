using UnityEngine;

/// <summary>
/// Helpers of the fruit game.
/// </summary>
public static class Utils
{
	/// <summary>
	/// Where a point of the game world shows under the NGUI root: the point's place on screen
	/// (Camera.main), in the root's pixels (manualHeight high), times the root's scale
	/// 2 / manualHeight.
	/// </summary>
	public static Vector3 World2UI(Vector3 worldPosition, int manualHeight)
	{
		Vector3 viewport = Camera.main.WorldToViewportPoint(worldPosition);
		float aspect = (float)Screen.width / Screen.height;
		float scale = 2f / manualHeight;
		return new Vector3((viewport.x - 0.5f) * manualHeight * aspect * scale, (viewport.y - 0.5f) * manualHeight * scale, 0);
	}

	/// <summary>
	/// Direction in degrees, -180..180, counterclockwise from the x axis.
	/// </summary>
	public static float GetAngle(Vector2 direction)
	{
		return Mathf.Atan2(direction.y, direction.x) * 180 / Mathf.PI;
	}
}
