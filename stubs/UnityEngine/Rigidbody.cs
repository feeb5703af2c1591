// Stand-in for the Unity engine: Rigidbody of mass 1; keeps its velocities, moves nothing.
namespace UnityEngine
{
	public sealed class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;

		public void AddForce(Vector3 force, ForceMode mode) { velocity += Change(force, mode); }

		public void AddTorque(Vector3 torque, ForceMode mode) { angularVelocity += Change(torque, mode); }

		public bool IsSleeping() { return velocity.sqrMagnitude < 1e-4f && angularVelocity.sqrMagnitude < 1e-4f; }

		/// <summary>Force and Acceleration act over one physics step.</summary>
		static Vector3 Change(Vector3 force, ForceMode mode)
		{
			return mode == ForceMode.Force || mode == ForceMode.Acceleration ? force * Time.fixedDeltaTime : force;
		}
	}
}
