using UnityEngine;

public class BlotManager : Singleton<BlotManager>
{
	float current;
	float min = 1, max = 1.9f, step = 0.1f;

	void Start ()
	{
		current = min;
	}

	/// <summary>
	/// Cycles through 1.1..1.9 in steps of 0.1, then starts again at 1.
	/// </summary>
	public float GetZPosition ()
	{
		current += step;

		// Half a step of slack, so the sum of float steps still reaches max.
		if (current > max + step / 2)
			current = min;

		return current;
	}
}
