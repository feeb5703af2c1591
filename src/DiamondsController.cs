using System.Collections;
using System.Globalization;
using GameLogic;
using UnityEngine;

/// <summary>
/// Level panel of the slot scene: the level, the experience and the progress bar. Experience from
/// the spin and from diamond cards enters the display when its diamonds have flown in.
/// </summary>
public class DiamondsController : MonoBehaviour
{
	[SerializeField]
	protected UILabel levelLabel;

	[SerializeField]
	protected UILabel experienceLabel;

	[SerializeField]
	protected UISprite progressBar;

	[SerializeField]
	protected float diamondsMovingTime = 1;

	private Diamonds diamonds;

	public void Initialize(Diamonds diamonds)
	{
		this.diamonds = diamonds;
		UpdateView();
	}

	public void UpdateView()
	{
		levelLabel.text = diamonds.CurrentLevel.ToString(CultureInfo.InvariantCulture);
		experienceLabel.text = string.Format(CultureInfo.InvariantCulture, "{0}/{1}", diamonds.Value, diamonds.NextLevelValue);
		progressBar.fillAmount = (float)diamonds.LevelProgress;
	}

	/// <summary>
	/// When the last spin reached a new level, shows the level popup and returns true.
	/// </summary>
	public bool CheckNewLevel()
	{
		if (!diamonds.IsMoveToNextLevel)
		{
			return false;
		}

		PopupsManager.Instance.inGamePopups.levelPopup.Show(diamonds);
		return true;
	}

	public void ShowDiamondsMovingFromSpinButton(GameWinRecord record)
	{
		StartCoroutine(MoveDiamonds(diamonds.StartExpFromSpin()));
	}

	public void ShowCardsAnimations(GameWinRecord record)
	{
		StartCoroutine(MoveDiamonds(diamonds.StartExpFromCards()));
	}

	private IEnumerator MoveDiamonds(int operation)
	{
		yield return new WaitForSeconds(diamondsMovingTime);
		diamonds.FinishOperation(operation);
		UpdateView();
	}
}
