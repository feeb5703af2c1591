// Stand-in for PlayMaker: FsmEvent, the FSM variables the actions hold (FsmInt, FsmBool, FsmGameObject) and ActionCategoryAttribute.
using System;
using UnityEngine;

namespace HutongGames.PlayMaker
{
	/// <summary>An event by name; an FSM state maps it to a transition.</summary>
	public class FsmEvent
	{
		public const string FinishedName = "FINISHED";

		public FsmEvent(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }
	}

	/// <summary>Actions that share one instance share the variable.</summary>
	public class FsmInt
	{
		public int Value;
	}

	public class FsmBool
	{
		public bool Value;
	}

	public class FsmGameObject
	{
		public GameObject Value;
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class ActionCategoryAttribute : Attribute
	{
		public ActionCategoryAttribute(string category)
		{
			Category = category;
		}

		public string Category { get; private set; }
	}
}
