// Stand-in for the Unity engine: SpriteRenderer.
namespace UnityEngine
{
	public sealed class SpriteRenderer : Renderer
	{
	}
}
