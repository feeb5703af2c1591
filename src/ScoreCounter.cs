using UnityEngine;

/// <summary>
/// Trigger where coins fall off the coin pusher's table: each coin adds one to Score and leaves
/// the table.
/// </summary>
public class ScoreCounter : Singleton<ScoreCounter>
{
	public long Score;

	private void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.layer == ConstCoinPusher.LAYER_COIN)
		{
			Score++;
			EntityCounter.Instance.EntityList.Remove(other.GetComponent<Rigidbody>());
			Destroy(other.gameObject);
		}
	}
}
