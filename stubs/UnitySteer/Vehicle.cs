// Stand-in for the UnitySteer steering library: written for this project from its callers.
using UnityEngine;

namespace UnitySteer
{
	// A vehicle moving along its forward axis at Speed; subclasses apply the forces.
	public class Vehicle : MonoBehaviour
	{
		public float MaxForce = 10f;
		public float MaxSpeed = 3f;
		public float Mass = 1f;
		public bool HasInertia = true;	// without it PathFollower stalls once on the path
		public bool IsPlanar = true;

		float speed;
		Steering[] steerings;

		public float Speed
		{
			get { return speed; }
			set { speed = value; }
		}

		// Gathered in Awake.
		public Steering[] Steerings
		{
			get { return steerings; }
		}

		public Vector3 Velocity
		{
			get { return transform.forward * speed; }
		}

		public Vector3 Position
		{
			get { return transform.position; }
		}

		protected virtual void Awake()
		{
			steerings = GetComponents<Steering>();
		}

		public Vector3 PredictFuturePosition(float predictionTime)
		{
			return Position + Velocity * predictionTime;
		}

		// Desired velocity towards target at MaxSpeed, minus the current velocity.
		public Vector3 GetSeekVector(Vector3 target)
		{
			var offset = target - Position;
			if (IsPlanar)
				offset.y = 0f;
			var desired = offset.sqrMagnitude > 1e-8f ? offset.normalized * MaxSpeed : Vector3.zero;
			return desired - Velocity;
		}

		// Turns the vehicle to face its new velocity.
		public void RegenerateLocalSpace(Vector3 newVelocity)
		{
			if (IsPlanar)
				newVelocity.y = 0f;
			if (newVelocity.sqrMagnitude < 1e-8f)
				return;
			transform.rotation = Quaternion.LookRotation(newVelocity, Vector3.up);
		}
	}
}
