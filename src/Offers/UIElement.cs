using UnityEngine;

namespace Offers
{
	/// <summary>
	/// Marks an object of an offer view with the id that the offer's actions name in their context.
	/// </summary>
	public class UIElement : MonoBehaviour
	{
		public string id;
	}
}
