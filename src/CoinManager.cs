using UnityEngine;

/// <summary>
/// The coin pusher's coin supply: Limit coins are left to drop; Drop puts one on the table.
/// </summary>
public class CoinManager : Singleton<CoinManager>
{
	public int Limit = 30;
	public GameObject CoinPrefab;

	public void Increase(long coins)
	{
		Limit += (int)coins;
	}

	public void Drop(Vector3 position)
	{
		if (Limit <= 0)
			return;

		Limit--;
		Pointer.Instance.ResetTimer();
		GameObject coin = Instantiate(CoinPrefab);
		coin.SetActive(true);
		coin.transform.position = position;
		EntityCounter.Instance.EntityList.Add(coin.GetComponent<Rigidbody>());
	}
}
