/*
 * Resolves a sliced bomb. It shows a pooled white backdrop and a shaking penalty label at the
 * bomb's screen spot, and lowers the score. It then splits and despawns every other Fruit in the
 * scene. Last, it broadcasts MODE_BONUS_ENTER with type BOMB, which the bonus, fruit, doubler and
 * freeze managers listen for. The bomb is held in a field only while ActivateExplosion runs.
 */
using UnityEngine;
using PathologicalGames;

public class BombManager : Singleton<BombManager>
{
	GameObject currentExplodedBomb;

	public void ActivateExplosion (GameObject bomb)
	{
		currentExplodedBomb = bomb;

		CreateBackground ();
		CreateMessage (currentExplodedBomb.transform.position);

		Singleton<ScoreManager>.Instance.DecreaseScore ();

		ProcessOtherFruits ();

		Messenger<Fruit.FruitType, string>.Broadcast (Events.MODE_BONUS_ENTER, Fruit.FruitType.BOMB, Const.BOMB);
	}

	void ProcessOtherFruits ()
	{
		Fruit[] fruits = FindObjectsOfType<Fruit> ();

		for (int i = 0; i < fruits.Length; i++)
		{
			// The bomb itself is left out of the forced split.
			if (fruits [i].gameObject != currentExplodedBomb)
				fruits [i].ForceProcessFruit ();
		}

		currentExplodedBomb = null;
	}

	void CreateBackground ()
	{
		Transform effect = PoolManager.Pools [Const.UI].Spawn (Const.WHITE_BACK);
		effect.localScale = Vector3.one;
		effect.localPosition = Vector3.zero;
	}

	void CreateMessage (Vector3 bombPosition)
	{
		Transform effect = PoolManager.Pools [Const.UI].Spawn (Const.BOMB_MESSAGE);
		// With AmountOneFruit at 10, the label reads "-10" followed by a newline.
		effect.GetComponent<UILabel> ().text = "-" + Singleton<ScoreManager>.Instance.AmountOneFruit.ToString () + "\n";
		effect.localScale = Vector3.one;
		effect.position = Utils.World2UI (bombPosition, Singleton<ComboManager>.Instance.UIRoot.manualHeight);

		Shake shake = effect.GetComponent<Shake> ();
		shake.ShakeIt (1, 25);
	}
}
