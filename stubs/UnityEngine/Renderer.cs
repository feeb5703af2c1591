// Stand-in for the Unity engine: Renderer; draws nothing, but knows whether a camera would see it.
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;

		/// <summary>Enabled, active, and its position inside the viewport of an enabled camera.</summary>
		public bool isVisible
		{
			get
			{
				if (!enabled || !gameObject.activeInHierarchy)
					return false;
				foreach (var camera in FindObjectsOfType<Camera>())
				{
					var v = camera.WorldToViewportPoint(transform.position);
					if (camera.enabled && v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1)
						return true;
				}
				return false;
			}
		}
	}
}
