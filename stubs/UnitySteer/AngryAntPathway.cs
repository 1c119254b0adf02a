// Stand-in for the UnitySteer steering library: written for this project from its callers.
using System.Collections.Generic;
using PathLibrary;
using UnityEngine;

namespace UnitySteer
{
	public enum FollowDirection
	{
		Forward = 1,
		Backward = -1
	}

	public struct mapReturnStruct
	{
		public float outside;
		public Vector3 tangent;
	}

	// The polyline through a path's connections, with a radius.
	public class AngryAntPathway
	{
		public IList<ConnectionAsset> path;
		readonly float radius;
		readonly bool cyclic;
		readonly List<Vector3> points = new List<Vector3>();
		readonly List<float> lengths = new List<float>();	// distance along the path to each point
		float totalLength;

		public AngryAntPathway(IList<ConnectionAsset> path, float radius, bool cyclic)
		{
			this.path = path;
			this.radius = radius;
			this.cyclic = cyclic;
			if (path != null && path.Count > 0)
			{
				points.Add(path[0].From.AbsolutePosition);
				foreach (var c in path)
					points.Add(c.To.AbsolutePosition);
				if (cyclic)
					points.Add(points[0]);
			}
			for (int i = 0; i < points.Count; ++i)
			{
				if (i > 0)
					totalLength += Vector3.Distance(points[i - 1], points[i]);
				lengths.Add(totalLength);
			}
		}

		// Nearest point on the path; sets how far outside the radius it is, and the tangent there.
		public Vector3 mapPointToPath(Vector3 point, ref mapReturnStruct r)
		{
			float along;
			Vector3 tangent;
			var onPath = Nearest(point, out along, out tangent);
			r.outside = Vector3.Distance(point, onPath) - radius;
			r.tangent = tangent;
			return onPath;
		}

		public float mapPointToPathDistance(Vector3 point)
		{
			float along;
			Vector3 tangent;
			Nearest(point, out along, out tangent);
			return along;
		}

		public Vector3 mapPathDistanceToPoint(float pathDistance)
		{
			if (points.Count == 0)
				return Vector3.zero;
			if (cyclic && totalLength > 0f)
			{
				pathDistance %= totalLength;
				if (pathDistance < 0f)
					pathDistance += totalLength;
			}
			else
				pathDistance = Mathf.Clamp(pathDistance, 0f, totalLength);
			for (int i = 1; i < points.Count; ++i)
			{
				float segment = lengths[i] - lengths[i - 1];
				if (pathDistance <= lengths[i] && segment > 0f)
					return Vector3.Lerp(points[i - 1], points[i], (pathDistance - lengths[i - 1]) / segment);
			}
			return points[points.Count - 1];
		}

		Vector3 Nearest(Vector3 point, out float along, out Vector3 tangent)
		{
			along = 0f;
			tangent = Vector3.zero;
			if (points.Count == 0)
				return point;
			var best = points[0];
			float bestDistance = float.MaxValue;
			if (points.Count == 1)
				return best;
			for (int i = 1; i < points.Count; ++i)
			{
				var a = points[i - 1];
				var segment = points[i] - a;
				float length = lengths[i] - lengths[i - 1];
				float t = length > 0f ? Mathf.Clamp(Vector3.Dot(point - a, segment) / (length * length), 0f, 1f) : 0f;
				var candidate = a + segment * t;
				float d = (point - candidate).sqrMagnitude;
				if (d < bestDistance)
				{
					bestDistance = d;
					best = candidate;
					along = lengths[i - 1] + length * t;
					tangent = length > 0f ? segment / length : tangent;
				}
			}
			return best;
		}
	}
}
