// Stand-in for the PathLibrary navigation library: written for this project from its callers.
using System.Collections.Generic;
using UnityEngine;

namespace PathLibrary
{
	// Holds the level's navigation network and runs searches synchronously (Dijkstra).
	public class Control
	{
		static Control instance;
		public static Control Instance
		{
			get { return instance ?? (instance = new Control()); }
		}

		public readonly List<NodeAsset> Nodes = new List<NodeAsset>();

		public NodeAsset AddNode(Vector3 position)
		{
			var node = new NodeAsset(position);
			Nodes.Add(node);
			return node;
		}

		// Two-way connection: one ConnectionAsset each way.
		public void Connect(NodeAsset a, NodeAsset b)
		{
			if (a == null || b == null || a == b)
				return;
			a.Connections.Add(new ConnectionAsset(a, b));
			b.Connections.Add(new ConnectionAsset(b, a));
		}

		public void Clear()
		{
			Nodes.Clear();
		}

		public NodeAsset NearestNode(Vector3 position)
		{
			NodeAsset best = null;
			float bestDistance = float.MaxValue;
			foreach (var node in Nodes)
			{
				float d = (node.AbsolutePosition - position).sqrMagnitude;
				if (d < bestDistance)
				{
					bestDistance = d;
					best = node;
				}
			}
			return best;
		}

		public void StartSeeker(Seeker seeker)
		{
			seeker.Solution = FindRoute(seeker.Start, seeker.End);
			foreach (var monitor in seeker.Monitors.ToArray())
			{
				if (seeker.Solution != null)
					monitor.OnSearchCompleted(seeker);
				else
					monitor.OnSearchFailed(seeker);
			}
		}

		// Connections of the shortest route, empty when start == end, null when none.
		List<ConnectionAsset> FindRoute(NodeAsset start, NodeAsset end)
		{
			if (start == null || end == null)
				return null;
			var distance = new Dictionary<NodeAsset, float> { { start, 0f } };
			var via = new Dictionary<NodeAsset, ConnectionAsset>();
			var done = new HashSet<NodeAsset>();
			var queue = new PriorityQueue<NodeAsset, float>();
			queue.Enqueue(start, 0f);
			while (queue.Count > 0)
			{
				var node = queue.Dequeue();
				if (!done.Add(node))
					continue;
				if (node == end)
					break;
				foreach (var c in node.Connections)
				{
					float d = distance[node] + Vector3.Distance(c.From.AbsolutePosition, c.To.AbsolutePosition);
					float old;
					if (!done.Contains(c.To) && (!distance.TryGetValue(c.To, out old) || d < old))
					{
						distance[c.To] = d;
						via[c.To] = c;
						queue.Enqueue(c.To, d);
					}
				}
			}
			if (!done.Contains(end))
				return null;
			var route = new List<ConnectionAsset>();
			for (var n = end; n != start; n = via[n].From)
				route.Add(via[n]);
			route.Reverse();
			return route;
		}
	}

	public class Seeker
	{
		public Vector3 From, To;
		public NodeAsset Start, End;
		public IList<ConnectionAsset> Solution;
		internal readonly List<ISearchMonitor> Monitors = new List<ISearchMonitor>();

		// maxFrameTime, radius and data are accepted for the callers but not needed here.
		public Seeker(Vector3 from, Vector3 to, float maxFrameTime, float radius, object data)
		{
			From = from;
			To = to;
			Start = Control.Instance.NearestNode(from);
			End = Control.Instance.NearestNode(to);
		}

		public void AddMonitor(ISearchMonitor monitor)
		{
			if (monitor != null && !Monitors.Contains(monitor))
				Monitors.Add(monitor);
		}
	}
}
