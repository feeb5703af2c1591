/*
 * Runs the doubler bonus. ActivateMode plays the darken-in animation on every listed Animation,
 * sets IsDoublerActive and schedules DoublerTurnOff after DoublerDuration on a LeanTween keyed to
 * this object. A bomb during the doubler ends it early through DeactivateMode, which cancels that
 * call and skips the out sound. Both endings darken out and broadcast MODE_BONUS_EXIT.
 */
using UnityEngine;

public class DoublerManager : Singleton<DoublerManager>
{
	public Animation[] objects;

	[HideInInspector]
	public bool IsDoublerActive;
	public BoardDoubler boardDoubler;

	GameObject gameObjectCached;
	const string DARKEN_IN = "DarkenIn";
	const string DARKEN_OUT = "DarkenOut";

	void Start ()
	{
		// Cached so the same object keys both the delayed call and its cancel.
		gameObjectCached = gameObject;	

		Messenger<Fruit.FruitType, string>.AddListener (Events.MODE_BONUS_ENTER, ModeBonusEnter);
	}

	void OnDestroy ()
	{
		Messenger<Fruit.FruitType, string>.RemoveListener (Events.MODE_BONUS_ENTER, ModeBonusEnter);
	}

	void ModeBonusEnter (Fruit.FruitType fruitType, string label)
	{
		// The DOUBLER broadcast sent by ActivateMode also arrives here and is ignored, since only
		// BOMB ends the mode.
		if (fruitType == Fruit.FruitType.BOMB && IsDoublerActive)
			DeactivateMode ();
	}

	public void ActivateMode ()
	{
		AudioManager.PlaySound (Const.SOUND_DOUBLER_IN);

		IsDoublerActive = true;

		PlayAnimation (DARKEN_IN);

		// Tied to this object so DeactivateMode, or a later doubler, can cancel it.
		LeanTween.cancel (gameObjectCached);
		LeanTween.delayedCall (gameObjectCached, Singleton<Preferences>.Instance.DoublerDuration, DoublerTurnOff);

		Messenger<Fruit.FruitType, string>.Broadcast (Events.MODE_BONUS_ENTER, Fruit.FruitType.DOUBLER, Const.DOUBLER);
	}

	public void AddScore (int value)
	{
		boardDoubler.AddScore (value);
	}

	void PlayAnimation (string animationName)
	{
		for (int i = 0; i < objects.Length; i++)
		{
			objects [i].Play (animationName);	
		}
	}

	public void DeactivateMode ()
	{
		LeanTween.cancel (gameObjectCached);
		DoublerTurnOffSilent ();
	}

	void DoublerTurnOffSilent ()
	{
		IsDoublerActive = false;

		PlayAnimation (DARKEN_OUT);

		Messenger<Fruit.FruitType>.Broadcast (Events.MODE_BONUS_EXIT, Fruit.FruitType.DOUBLER);
	}

	void DoublerTurnOff ()
	{
		AudioManager.PlaySound (Const.SOUND_DOUBLER_OUT);
		DoublerTurnOffSilent ();
	}
}
