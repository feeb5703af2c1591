/*
 * Throws bonus items (doubler, freeze, rage) during a game. After GAME_START enables it, Update
 * adds frame time until timer reaches 1, takes one off it and rolls a percentage, so there is
 * roughly one roll a second. A hit spawns a random bonus at a Place point with that point's
 * direction impulse, then sets timer to -3. While a non-bomb bonus mode runs nothing is thrown. A
 * bomb or a mode exit sets timer to -2, which holds back the next roll.
 */
using UnityEngine;
using PathologicalGames;

public class BonusManager : Singleton<BonusManager>
{
	public Transform[] Place;

	BonusInfo[] Bonuses = new BonusInfo[3];
	PlaceInfo[] placeInfo = new PlaceInfo[4];

	float timer;
	int amount;
	bool modeBonus;

	public class BonusInfo
	{
		public string name;
		public float duration;

		public BonusInfo (string name, float duration)
		{
			this.name = name;
			this.duration = duration;
		}
	} 

	struct PlaceInfo
	{
		public Vector3 direction;
	}

	void Start ()
	{
		InitBonuses ();
		RandomDirection ();

		// The integer Random.Range excludes its upper bound, hence the +1 so BonusAmountMax can be
		// drawn.
		amount = Random.Range (Singleton<Preferences> 
							   .Instance.BonusAmountMin, Singleton<Preferences> 
									    .Instance.BonusAmountMax + 1);

		Messenger<Fruit.FruitType, string>.AddListener (Events.MODE_BONUS_ENTER, ModeBonusEnter);
		Messenger<Fruit.FruitType>.AddListener (Events.MODE_BONUS_EXIT, ModeBonusExit);

		Messenger.AddListener (Events.GAME_START, GameStart);
		Messenger.AddListener (Events.GAME_OVER, GameOver);

		enabled = false;
	}

	void InitBonuses ()
	{
		Bonuses [0] = new BonusInfo (Const.DOUBLER, Singleton<Preferences>.Instance.DoublerDuration);
		Bonuses [1] = new BonusInfo (Const.FREEZE, Singleton<Preferences>.Instance.FreezeDuration);
		Bonuses [2] = new BonusInfo (Const.RAGE, Singleton<Preferences>.Instance.RageDuration);
	}

	void OnDestroy ()
	{
		Messenger<Fruit.FruitType, string>.RemoveListener (Events.MODE_BONUS_ENTER, ModeBonusEnter);
		Messenger<Fruit.FruitType>.RemoveListener (Events.MODE_BONUS_EXIT, ModeBonusExit);

		Messenger.RemoveListener (Events.GAME_START, GameStart);
		Messenger.RemoveListener (Events.GAME_OVER, GameOver);
	}

	void GameOver ()
	{
		enabled = false;
	}

	void GameStart ()
	{
		enabled = true;
	}

	void ModeBonusEnter (Fruit.FruitType fruitType, string label)
	{
		if (fruitType == Fruit.FruitType.BOMB)
		{
			BombExploded ();
		}
		else
		{
			modeBonus = true;
		}
	}

	void ModeBonusExit (Fruit.FruitType fruitType)
	{
		modeBonus = false;
		timer = -2;
	}

	public void BombExploded ()
	{
		timer = -2;
	}

	void RandomDirection ()
	{
		// Index i pairs with Place[i], so Place may hold at most four entries. Directions 0 and 2
		// push right and left with lift; 1 and 3 push sideways only.
		placeInfo [0].direction = new Vector3 (1, Random.Range (0.4f, 0.8f), 0);
		placeInfo [1].direction = new Vector3 (Random.Range (0f, 0.7f), 0, 0);
		placeInfo [2].direction = new Vector3 (-1, Random.Range (0.3f, 0.8f), 0);
		placeInfo [3].direction = new Vector3 (Random.Range (0f, -0.7f), 0, 0);
	}

	void Update ()
	{
		if (modeBonus) 
			return;

		if (timer < 1)
		{
			// little pause of 1 second for the first bonus
			timer += Time.deltaTime;
			return;
		}

		// -2 --> during exploded bomb time
		timer--; 
		RandomDirection ();

		// Chance per roll as a percentage. For example, amount 3 over a 60 second game gives 5, so
		// rolls of 1 to 5 out of 1 to 100 hit.
		float percent = (float)amount / Singleton<Preferences>.Instance.DurationGame * 100;
	
		int randomValue = Random.Range (1, 101);

		if (randomValue >= 1 && randomValue <= percent)
		{
			BonusInfo bonus = Bonuses [Random.Range (0, Bonuses.Length)];

			// If too little game time is left for the bonus plus five seconds, nothing spawns and
			// timer stays near 0, so the next roll comes about a second later.
			if (Singleton<Timer>.Instance.MuchTimeLeft () < bonus.duration + 5)
				return;

			Transform newBonus = PoolManager.Pools [Const.FRUITS].Spawn (bonus.name);

			int startPositionIndex = Random.Range (0, Place.Length);
			newBonus.position = new Vector3 (Place [startPositionIndex].position.x, Place [startPositionIndex].position.y
			                               , FruitManager.Instance.GetZ ());
			newBonus.GetComponent<Rigidbody> ().velocity = Vector3.zero;
			newBonus.GetComponent<Rigidbody> ().AddForce (placeInfo [startPositionIndex].direction * Random.Range (7f, 10f), ForceMode.Impulse);

			timer = -3;
		}
	}
}
