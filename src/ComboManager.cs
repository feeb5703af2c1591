/*
 * Counts fruits sliced in quick succession. Each Check bumps counter and resets timer. Once 0.12
 * seconds pass without another slice, Update closes the run: runs of 3 to 6 show a combo label at
 * the last sliced fruit and add score for the count.
 */
using UnityEngine;
using PathologicalGames;

public class ComboManager : Singleton<ComboManager>
{
	public Camera uiCamera;
	public UIRoot UIRoot;

	const float THRESHOLD = 0.12f;

	string[] comboName = new string[] {"2", "3", "4", "5", "6"};

	Vector3 lastWorldPosition;

	int counter;
	float timer;
	bool startSequence;

	public void Check (FingerMotionEvent e)
	{
		Vector3 direction = e.Finger.DeltaPosition.normalized;

		StartSequence(direction, false);

		if (startSequence)
		{
			counter++;
			timer = 0;
		}

		lastWorldPosition = e.Selection.transform.position;
	}

	public void StartSequence (Vector3 direction, bool force)
	{
		if (!startSequence || force)
		{
			startSequence = true;
			timer = 0;
		}
		else
		{
			timer = 0;
		}
	}

	void Update ()
	{
		if (!startSequence)
			return;

		timer += Time.deltaTime; 

		if (timer >= THRESHOLD)
		{
			timer = 0;
			startSequence = false;

			if (counter >= 3 && counter <= 6)
			{
				CreateCombo ();
				Singleton<ScoreManager>.Instance.AddScore (counter);
			}

			counter = 0;
		}
	}

	public void CreateCombo ()
	{
		AudioManager.PlaySound (Const.SOUND_COMBO);

		// counter - 2 picks the label; for example, a run of 4 takes comboName[2], which is "4".
		Transform combo = PoolManager.Pools [Const.UI].Spawn (comboName [counter - 2]);
		combo.localScale = Vector3.one;
		combo.position = Utils.World2UI (lastWorldPosition, UIRoot.manualHeight);
	}
}
