using UnityEngine;
using System.Globalization;

/// <summary>
/// Board of the doubler bonus: it collects every score while the doubler runs, and when the
/// doubler ends it pays the sum back to ScoreManager doubled.
/// </summary>
public class BoardDoubler : MonoBehaviour
{
	/// <summary>
	/// Shows the collected sum, if set.
	/// </summary>
	public UILabel ScoreLabel;

	private int collected;

	private void Start()
	{
		Messenger<Fruit.FruitType>.AddListener(Events.MODE_BONUS_EXIT, ModeBonusExit);
	}

	private void OnDestroy()
	{
		Messenger<Fruit.FruitType>.RemoveListener(Events.MODE_BONUS_EXIT, ModeBonusExit);
	}

	public void AddScore(int value)
	{
		collected += value;
		UpdateView();
	}

	/// <summary>
	/// DoublerManager clears IsDoublerActive before this event, so the payment counts as normal
	/// score.
	/// </summary>
	private void ModeBonusExit(Fruit.FruitType fruitType)
	{
		if (fruitType != Fruit.FruitType.DOUBLER)
			return;

		int value = collected * 2;
		collected = 0;
		UpdateView();
		ScoreManager.Instance.AddScore(value);
	}

	private void UpdateView()
	{
		if (ScoreLabel != null)
			ScoreLabel.text = collected.ToString(CultureInfo.InvariantCulture);
	}
}
