// Stand-in for the PathLibrary navigation library: written for this project from its callers.
using System.Collections.Generic;
using UnityEngine;

namespace PathLibrary
{
	public class NodeAsset
	{
		public Vector3 AbsolutePosition;
		public List<ConnectionAsset> Connections = new List<ConnectionAsset>();

		public NodeAsset(Vector3 position)
		{
			AbsolutePosition = position;
		}
	}

	public class ConnectionAsset
	{
		public NodeAsset From;
		public NodeAsset To;

		public ConnectionAsset(NodeAsset from, NodeAsset to)
		{
			From = from;
			To = to;
		}
	}

	public interface ISearchMonitor
	{
		void OnSearchCompleted(Seeker seeker);
		void OnSearchFailed(Seeker seeker);
		void OnSeekerInvalidated(Seeker seeker);
	}
}
