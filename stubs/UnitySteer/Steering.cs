// Stand-in for the UnitySteer steering library: written for this project from its callers.
using UnityEngine;

namespace UnitySteer
{
	// A steering behaviour of a Vehicle: contributes CalculateForce() * Weight.
	public abstract class Steering : MonoBehaviour
	{
		public float Weight = 1f;
		Vehicle vehicle;

		public Vehicle Vehicle
		{
			get
			{
				if (vehicle == null)
					vehicle = GetComponent<Vehicle>();
				return vehicle;
			}
		}

		public Vector3 WeighedForce
		{
			get { return CalculateForce() * Weight; }
		}

		protected abstract Vector3 CalculateForce();
	}

	public class SteerForTarget : Steering
	{
		public Transform Target;

		protected override Vector3 CalculateForce()
		{
			return Target == null ? Vector3.zero : Vehicle.GetSeekVector(Target.position);
		}
	}

	public static class OpenSteerUtility
	{
		public static Vector3 blendIntoAccumulator(float smoothRate, Vector3 newValue, Vector3 smoothedAccu)
		{
			return Vector3.Lerp(smoothedAccu, newValue, Mathf.Clamp01(smoothRate));
		}
	}

	/// <summary>
	/// Empty in this stub, so it detects nothing and never calls an IRadarReceiver; UnitySteer's
	/// Radar tracks nearby colliders.
	/// </summary>
	public class Radar : MonoBehaviour
	{
	}

	public interface IRadarReceiver
	{
		void OnRadarEnter(Collider other, Radar sender);
		void OnRadarExit(Collider other, Radar sender);
		void OnRadarStay(Collider other, Radar sender);
	}
}
