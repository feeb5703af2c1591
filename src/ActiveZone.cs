using UnityEngine;

/// <summary>
/// Trigger over the coin pusher's active zone; IsExistCoin tells that a coin is inside it.
/// </summary>
public class ActiveZone : MonoBehaviour
{
	public static bool IsExistCoin = false;

	private void OnTriggerStay(Collider other)
	{
		if (other.gameObject.layer == ConstCoinPusher.LAYER_COIN)
		{
			IsExistCoin = true;
		}
	}

	private void OnTriggerExit(Collider other)
	{
		if (other.gameObject.layer == ConstCoinPusher.LAYER_COIN)
		{
			IsExistCoin = false;
		}
	}
}
