using UnityEngine;

/// <summary>
/// Tuning values of the fruit game, set in its scene. Multiplier starts at 1 and rises with each
/// bought continue.
/// </summary>
public class Preferences : Singleton<Preferences>
{
	public int DurationGame = 60;
	public int Multiplier = 1;
	public string MessageGo = "GO!";

	public int BonusAmountMin = 2;
	public int BonusAmountMax = 4;

	public float DoublerDuration = 7;
	public float FreezeDuration = 7;
	public float RageDuration = 7;

	/// <summary>
	/// Fruit depth steps from MinZ toward MaxZ by StepByZ (negative), then starts again at MinZ.
	/// </summary>
	public float MinZ = 0;
	public float MaxZ = -0.9f;
	public float StepByZ = -0.05f;

	public int FruitMax = 4;
	public int NumberOfShootMin = 3;
	public int NumberOfShootMax = 7;
	public float IntervalMin = 0.8f;
	public float IntervalMax = 1.6f;

	/// <summary>
	/// Percent of volleys with one bomb or more, and with two; BombPercentOne is at least
	/// BombPercentTwo.
	/// </summary>
	public int BombPercentOne = 20;
	public int BombPercentTwo = 5;

	public float ForceMin = 11;
	public float ForceMax = 14;
	public float OffsetMaxX = 0.3f;
	public float DeltaAngleFruit = 30;

	public float RageDelayInterval = 0.5f;
	public float RageForceKickMin = 9;
	public float RageForceKickMax = 12;
}
