// Stand-in for PlayMaker: Fsm and FsmState, a state machine whose states run their actions and move on events.
using System.Collections.Generic;

namespace HutongGames.PlayMaker
{
	public class FsmState
	{
		internal readonly Dictionary<string, string> transitions = new Dictionary<string, string>();

		public FsmState(string name, FsmStateAction[] actions)
		{
			Name = name;
			Actions = actions;
		}

		public string Name { get; private set; }

		public FsmStateAction[] Actions { get; private set; }
	}

	/// <summary>
	/// Entering a state clears its actions' Finished flags and calls each OnEnter in order; Update
	/// calls OnUpdate of each unfinished action; when all have finished the state gets FINISHED.
	/// Event fires the active state's transition at once (each action's OnExit, then the target is
	/// entered); an event with no transition from the active state is ignored.
	/// AddState, AddTransition, StartState, Start and Update are the host's build/run API, not
	/// PlayMaker's: PlayMakerFSM calls Start from its Start and Update every frame.
	/// </summary>
	public class Fsm
	{
		private readonly Dictionary<string, FsmState> states = new Dictionary<string, FsmState>();

		private bool started;

		/// <summary>Name of the state entered at Start; the first added state if unset.</summary>
		public string StartState { get; set; }

		public FsmState ActiveState { get; private set; }

		public string ActiveStateName
		{
			get { return ActiveState == null ? null : ActiveState.Name; }
		}

		public FsmState AddState(string name, params FsmStateAction[] actions)
		{
			FsmState state = new FsmState(name, actions);
			states[name] = state;
			if (StartState == null)
			{
				StartState = name;
			}
			foreach (FsmStateAction action in actions)
			{
				action.Fsm = this;
				action.State = state;
				if (started)
				{
					action.Awake();
				}
			}
			return state;
		}

		public void AddTransition(string from, string eventName, string to)
		{
			states[from].transitions[eventName] = to;
		}

		public void Start()
		{
			if (started)
			{
				return;
			}
			started = true;
			foreach (FsmState state in new List<FsmState>(states.Values))
			{
				foreach (FsmStateAction action in state.Actions)
				{
					action.Awake();
				}
			}
			if (StartState != null)
			{
				Enter(states[StartState]);
			}
		}

		public void Update()
		{
			FsmState state = ActiveState;
			if (state == null)
			{
				return;
			}
			foreach (FsmStateAction action in state.Actions)
			{
				if (!action.Finished)
				{
					action.OnUpdate();
				}
				if (ActiveState != state)
				{
					return;
				}
			}
			CheckFinished(state);
		}

		public void Event(FsmEvent fsmEvent)
		{
			if (fsmEvent != null)
			{
				Event(fsmEvent.Name);
			}
		}

		public void Event(string eventName)
		{
			FsmState state = ActiveState;
			string target;
			if (state == null || eventName == null || !state.transitions.TryGetValue(eventName, out target))
			{
				return;
			}
			foreach (FsmStateAction action in state.Actions)
			{
				action.OnExit();
			}
			Enter(states[target]);
		}

		private void Enter(FsmState state)
		{
			ActiveState = state;
			foreach (FsmStateAction action in state.Actions)
			{
				action.Finished = false;
			}
			foreach (FsmStateAction action in state.Actions)
			{
				action.OnEnter();
				if (ActiveState != state)
				{
					return;
				}
			}
			CheckFinished(state);
		}

		private void CheckFinished(FsmState state)
		{
			foreach (FsmStateAction action in state.Actions)
			{
				if (!action.Finished)
				{
					return;
				}
			}
			Event(FsmEvent.FinishedName);
		}
	}
}
