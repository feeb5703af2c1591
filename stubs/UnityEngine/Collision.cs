// Stand-in for the Unity engine: Collision, the contact a host reports in OnCollisionStay/Exit.
namespace UnityEngine
{
	public class Collision
	{
		/// <summary>Host side: a contact with that object.</summary>
		public Collision(GameObject gameObject) { this.gameObject = gameObject; }

		public GameObject gameObject { get; private set; }
	}
}
