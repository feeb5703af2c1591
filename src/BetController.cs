using System.Globalization;
using UnityEngine;

/// <summary>
/// Bet panel of the slot scene: shows the bet and steps it up or down within what the level allows.
/// The bet cannot change during free spins.
/// </summary>
public class BetController : MonoBehaviour
{
	[SerializeField]
	protected UILabel betLabel;

	[SerializeField]
	protected UIButton betUpButton;

	[SerializeField]
	protected UIButton betDownButton;

	private Bet bet;
	private bool freeSpin;

	public void Initialize(Bet bet)
	{
		Unsubscribe();
		this.bet = bet;
		bet.LevelChanged += UpdateView;
		UpdateView();
	}

	public void SetFreeSpinMode(bool freeSpin)
	{
		this.freeSpin = freeSpin;
		UpdateView();
	}

	public void UpdateView()
	{
		if (bet == null)
		{
			return;
		}

		betLabel.text = bet.Value.ToString(CultureInfo.InvariantCulture);
		betUpButton.isEnabled = !freeSpin && bet.IsAllowNextBetLevel;
		betDownButton.isEnabled = !freeSpin && bet.IsAllowPrevBetLevel;
	}

	protected void Start()
	{
		EventDelegate.Set(betUpButton.onClick, BetUp);
		EventDelegate.Set(betDownButton.onClick, BetDown);
	}

	protected void OnDestroy()
	{
		Unsubscribe();
	}

	private void BetUp()
	{
		if (!freeSpin && bet.IsAllowNextBetLevel)
		{
			bet.SetNextLevel();
		}
	}

	private void BetDown()
	{
		if (!freeSpin && bet.IsAllowPrevBetLevel)
		{
			bet.SetPrevLevel();
		}
	}

	private void Unsubscribe()
	{
		if (bet != null)
		{
			bet.LevelChanged -= UpdateView;
		}
	}
}
