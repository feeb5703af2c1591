// Stand-in for PlayMaker: FsmStateAction, one step of an FSM state.
namespace HutongGames.PlayMaker
{
	public abstract class FsmStateAction
	{
		public Fsm Fsm { get; internal set; }

		public FsmState State { get; internal set; }

		/// <summary>Set by Finish; cleared each time the state is entered.</summary>
		public bool Finished { get; internal set; }

		/// <summary>Called once, when the FSM starts (or when the state is added after that).</summary>
		public virtual void Awake()
		{
		}

		public virtual void OnEnter()
		{
		}

		/// <summary>Called every frame while the action's state is active and the action is not finished.</summary>
		public virtual void OnUpdate()
		{
		}

		public virtual void OnExit()
		{
		}

		/// <summary>Stops OnUpdate; when every action of the active state has finished, the state gets FINISHED.</summary>
		public void Finish()
		{
			Finished = true;
		}
	}
}
