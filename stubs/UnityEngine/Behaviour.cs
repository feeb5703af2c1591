// Stand-in for the Unity engine: Behaviour (a component that can be enabled or disabled).
namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool enabledFlag = true;

		/// <summary>Disabled behaviours get no Update; changes send OnEnable/OnDisable while active.</summary>
		public bool enabled
		{
			get { return enabledFlag; }
			set
			{
				if (enabledFlag == value)
					return;
				enabledFlag = value;
				var mb = this as MonoBehaviour;
				if (mb != null && go != null && go.inScene && go.activeInHierarchy && !destroyed)
				{
					if (value)
						EngineHost.SendEnable(mb);
					else
						EngineHost.SendDisable(mb);
				}
			}
		}
	}
}
