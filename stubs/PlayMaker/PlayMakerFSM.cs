// Stand-in for PlayMaker: PlayMakerFSM, the component that runs an Fsm with the player loop.
using HutongGames.PlayMaker;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
	private Fsm fsm;

	public Fsm Fsm
	{
		get
		{
			if (fsm == null)
			{
				fsm = new Fsm();
			}
			return fsm;
		}
	}

	public string ActiveStateName
	{
		get { return Fsm.ActiveStateName; }
	}

	/// <summary>Fires the event on the FSM, as Fsm.Event(name).</summary>
	public void SendEvent(string eventName)
	{
		Fsm.Event(eventName);
	}

	private void Start()
	{
		Fsm.Start();
	}

	private void Update()
	{
		Fsm.Update();
	}
}
