/*
 * Runs the freeze bonus. ActivateFreeze shows freezeBack, slows Time.timeScale to 0.7 and
 * schedules FreezeTurnOff after FreezeDuration through LeanTween on this object. A bomb during the
 * freeze cancels that call and restores normal speed without the out sound. Either ending
 * broadcasts MODE_BONUS_EXIT.
 */
using UnityEngine;

public class FreezeManager : Singleton<FreezeManager>
{
	GameObject gameObjectCached;
	public GameObject freezeBack;

	void Start ()
	{
		gameObjectCached = gameObject;

		Messenger<Fruit.FruitType, string>.AddListener (Events.MODE_BONUS_ENTER, ModeBonusEnter);
	}

	void OnDestroy ()
	{
		Messenger<Fruit.FruitType, string>.RemoveListener (Events.MODE_BONUS_ENTER, ModeBonusEnter);
	}

	void ModeBonusEnter (Fruit.FruitType fruitType, string label)
	{
		// A time scale below 0.9 marks an active freeze, because ActivateFreeze sets 0.7 and the
		// turn-off sets 1.
		if (fruitType == Fruit.FruitType.BOMB && Time.timeScale < 0.9f)
			DeactivateFreeze ();
	}

	public void ActivateFreeze ()
	{
		AudioManager.PlaySound (Const.SOUND_FREEZE_IN);

		CreateBackground ();

		Time.timeScale = 0.7f;

		LeanTween.delayedCall (gameObjectCached, Singleton<Preferences>
							   .Instance.FreezeDuration, FreezeTurnOff);

		Messenger<Fruit.FruitType, string>.Broadcast (Events.MODE_BONUS_ENTER, Fruit.FruitType.FREEZE, Const.FREEZE);
	}

	void FreezeTurnOff ()
	{
		AudioManager.PlaySound (Const.SOUND_FREEZE_OUT);
		FreezeTurnOffSilent ();
	}

	void FreezeTurnOffSilent ()
	{
		Time.timeScale = 1;
	
		Messenger<Fruit.FruitType>.Broadcast (Events.MODE_BONUS_EXIT, Fruit.FruitType.FREEZE);
	}

	public void DeactivateFreeze ()
	{
		LeanTween.cancel (gameObjectCached);
		FreezeTurnOffSilent ();
	}

	void CreateBackground ()
	{
		freezeBack.SetActive (true);
	}
}
