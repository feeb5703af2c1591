/*
 * Throws volleys of fruit and bombs from lanes along the bottom while a game runs. Update waits
 * delay seconds between volleys. Each volley spawns 1 to FruitMax items in round-robin lanes, with
 * an upward impulse bent by screen position. After numberOfShoots volleys it pauses 2 seconds and
 * draws a new count. Bonus modes stretch the count to 1000 so throwing goes on unpaused, and their
 * exit draws a fresh count. GetZ also serves BonusManager.
 */
using UnityEngine;
using PathologicalGames;

public class FruitManager : Singleton<FruitManager>
{
	public Transform SpawnLeft;
	public Transform SpawnRight;
	public string[] FruitNames;

	float[] sections;
	float delay = 1, timer = 1;
	float curZ;

	int currentSection = -1;
	int numberOfShoots;
	int counterNumberOfShoots;

	int countBomb;

	void Start ()
	{
		curZ = Singleton<Preferences>.Instance.MinZ;

		RandomNumberOfShoots ();

		Messenger<Fruit.FruitType, string>.AddListener (Events.MODE_BONUS_ENTER, ModeBonusEnter);
		Messenger<Fruit.FruitType>.AddListener (Events.MODE_BONUS_EXIT, ModeBonusExit);

		Messenger.AddListener (Events.GAME_OVER, GameOver);
		Messenger.AddListener (Events.GAME_START, GameStart);

		sections = new float[Singleton<Preferences>.Instance.FruitMax * 2];
	
		// Lane table as start/end pairs. With SpawnLeft x -5, SpawnRight x 5 and FruitMax 5, each
		// lane is 2 wide, giving [-5, -3.05] then [-2.95, -1.0]; each lane starts 0.1 past the
		// previous end.
		float diam = SpawnRight.position.x + Mathf.Abs (SpawnLeft.position.x);
		float section = diam / Singleton<Preferences>.Instance.FruitMax;

		for (int i = 0; i < Singleton<Preferences>.Instance.FruitMax * 2; i+=2)
		{
			if (i == 0)
				sections [i] = SpawnLeft.position.x;
			else
				sections [i] = sections [i - 1] + 0.1f;

			sections [i + 1] = sections [i] + section -0.05f;
		}

		enabled = false;
	}

	void OnDestroy ()
	{
		Messenger<Fruit.FruitType, string>.RemoveListener (Events.MODE_BONUS_ENTER, ModeBonusEnter);
		Messenger<Fruit.FruitType>.RemoveListener (Events.MODE_BONUS_EXIT, ModeBonusExit);

		Messenger.RemoveListener (Events.GAME_START, GameStart);
		Messenger.RemoveListener (Events.GAME_OVER, GameOver);
	}

	void GameStart ()
	{
		enabled = true;
	
		// While delay is still 1, the first volley goes out at once.
		timer = 1;
		counterNumberOfShoots = 0;
		RandomNumberOfShoots ();
	}

	void GameOver ()
	{
		enabled = false;
	}

	void RandomNumberOfShoots ()
	{
		// The integer Random.Range excludes its upper bound, so NumberOfShootMax itself is never
		// drawn.
		numberOfShoots = Random.Range (Singleton<Preferences>.Instance.NumberOfShootMin
								 , Singleton<Preferences>.Instance.NumberOfShootMax);
	}

	void ModeBonusEnter (Fruit.FruitType fruitType, string lable)
	{
		if (fruitType != Fruit.FruitType.BOMB)
			numberOfShoots = 1000;
		else if (fruitType == Fruit.FruitType.BOMB)
			BombExploded ();
	}

	void ModeBonusExit (Fruit.FruitType fruitType)
	{
		RandomNumberOfShoots ();
	}

	public void BombExploded ()
	{
		// The next volley then exceeds the count and triggers the 2 second pause instead.
		counterNumberOfShoots = numberOfShoots;
	}

	public float GetZ ()
	{
		curZ += Singleton<Preferences>.Instance.StepByZ;

		// Resets to MinZ once curZ is at or below MaxZ, so the cycle wraps when StepByZ is
		// negative and MaxZ lies under MinZ.
		if (curZ <= Singleton<Preferences>.Instance.MaxZ)
			curZ = Singleton<Preferences>.Instance.MinZ;

		return curZ;
	}

	Vector3 GetPosition ()
	{
		Vector3 position = Vector3.zero;
		position.z = GetZ ();

		int section = GetSection () * 2;
	
		position.x = Random.Range (sections [section], sections [section + 1]);
	
		position.y = SpawnRight.position.y;

		return position;
	}

	int GetSection ()
	{
		if (++currentSection >= Singleton<Preferences>.Instance.FruitMax)
			currentSection	= 0;

		return currentSection;
	}

	Vector3 GetSlope (Vector3 position)
	{
		Vector3 direction = Vector3.zero;
		direction.y = 1;

		Vector3 screenPosition = Camera.main.WorldToViewportPoint (position);

		// xScr is twice the viewport x times OffsetMaxX. With OffsetMaxX 1, x 0.1 gives 0.8 and x
		// 0.9 gives -0.8, aiming edge throws inward; x 0.4 gives -0.4 and x 0.6 gives 0.4,
		// spreading middle throws outward.
		float xScr = screenPosition.x * Singleton<Preferences>.Instance.OffsetMaxX / 0.5f;

		float randomOffsetNew = 0;

		if (screenPosition.x > 0.3f && screenPosition.x < 0.7f)
		{
			if (screenPosition.x < 0.5f)
			{
				randomOffsetNew = -xScr / 2;
			}
			else
			{
				randomOffsetNew = xScr / 3;
			}
		}
		else if (screenPosition.x < 0.5f)
		{
			randomOffsetNew = Singleton<Preferences>.Instance.OffsetMaxX - xScr;
		}
		else
		{
			randomOffsetNew = -(xScr - Singleton<Preferences>.Instance.OffsetMaxX);
		}

		direction.x = randomOffsetNew;
		return direction;
	}

	int GetBomb ()
	{
		int randomValue = Random.Range (1, 101);

		int currentNumberOfBombs = 0;

		// Rolls from 2 to BombPercentTwo give two bombs, and rolls above that up to BombPercentOne
		// give one. For example, 5 and 20 make 4% and 15%. With BombPercentTwo at least 1, a roll
		// of 1 gives none.
		if (randomValue > 1 && randomValue <= Singleton<Preferences>.Instance.BombPercentTwo)
			currentNumberOfBombs = 2;
		else if (randomValue >= Singleton<Preferences>.Instance.BombPercentTwo + 1 && randomValue <= Singleton<Preferences>.Instance.BombPercentOne)
			currentNumberOfBombs = 1;

		if (Singleton<Timer>.Instance.MuchTimeLeft () < 6)
			currentNumberOfBombs = 0;

		return currentNumberOfBombs;
	}

	void Update ()
	{
		if (timer < delay)
		{
			timer += Time.deltaTime;
			return;
		}

		timer = 0;
		counterNumberOfShoots++;

		// Volley count used up: draw a new count and wait 2 seconds before the next volley.
		if (counterNumberOfShoots > numberOfShoots)
		{
			RandomNumberOfShoots ();
			counterNumberOfShoots = 0;

			delay = 2;
			return;
		}

		delay = Random.Range (Singleton<Preferences>.Instance.IntervalMin, Singleton<Preferences>.Instance.IntervalMax);

		countBomb = GetBomb ();

		CreateFruit ();
	}

	public string GetRandomNameFruit ()
	{
		return FruitNames [UnityEngine.Random.Range (0, FruitNames.Length)];
	}

	void CreateFruit ()
	{
		int amount = Random.Range (1, Singleton<Preferences>.Instance.FruitMax + 1);

		for (int i = 0; i < amount; i++)
		{
			Transform p;

			// Bombs take the first slots of the volley. A bomb count of 2 with amount 1 throws one
			// bomb, and the leftover is overwritten by GetBomb on the next volley.
			if (countBomb > 0)
			{
				p = PoolManager.Pools [Const.FRUITS].Spawn (Const.BOMB, GetPosition (), Quaternion.identity);
				countBomb--;
				countBomb = Mathf.Clamp (countBomb, 0, 10);
			}
			else
			{
				AudioManager.PlaySound (Const.SOUND_FRUIT_THROW);

				p = PoolManager.Pools [Const.FRUITS].Spawn (GetRandomNameFruit ()
		                                                  , GetPosition (), Quaternion.identity);
			}

			Fruit f = p.GetComponent<Fruit> ();

			f.ProjectorTransform.localPosition = ProjectorHelper.Adjust (f.ProjectorTransform.localPosition, p.position);

			p.GetComponent<Rigidbody> ().velocity = Vector3.zero;
			p.GetComponent<Rigidbody> ().AddForce (GetSlope (p.position) * Random.Range 
				                                   (Singleton<Preferences>.Instance.ForceMin
				                                    , Singleton<Preferences>.Instance.ForceMax), ForceMode.Impulse);
		}
	}
}
