// Stand-in for the logic engine's core (LogicModule.Engine.Core.LogicPageModel): a page's nodes and connections as
// the engine runs them. Not the engine's code; written from the editor's calls (013).
using System;
using System.Collections.Generic;

namespace LogicModule.Engine.Core.LogicPageModel
{
	/// <summary>
	/// A node of a page: its id, type, version, file container and configured port values.
	/// </summary>
	[Serializable]
	public class NodeDescription
	{
		public NodeDescription(string id, IDictionary<string, object> config)
		{
			Id = id;
			Config = config ?? new Dictionary<string, object>();
		}

		public string Id { get; private set; }

		public string Type { get; set; }

		public string Version { get; set; }

		public string FileId { get; set; }

		public IDictionary<string, object> Config { get; private set; }

		public override string ToString()
		{
			return Id + " (" + Type + " " + Version + ")";
		}
	}

	/// <summary>
	/// A port of a node on a page.
	/// </summary>
	[Serializable]
	public class NodePort
	{
		public NodePort(string nodeId, string portName)
		{
			NodeId = nodeId;
			PortName = portName;
		}

		public string NodeId { get; private set; }

		public string PortName { get; private set; }

		public string UniqueId => NodeId + "." + PortName;

		public override bool Equals(object obj)
		{
			var other = obj as NodePort;
			return other != null && other.UniqueId == UniqueId;
		}

		public override int GetHashCode()
		{
			return UniqueId.GetHashCode();
		}
	}

	/// <summary>
	/// What a page holds: its nodes by id and its connections from an output to an input.
	/// </summary>
	public class PageElements
	{
		public PageElements()
		{
			NodeDescriptions = new Dictionary<string, NodeDescription>();
			Connections = new List<KeyValuePair<NodePort, NodePort>>();
		}

		public string LogicPageName { get; set; }

		public string LogicPageId { get; set; }

		public IDictionary<string, NodeDescription> NodeDescriptions { get; private set; }

		public IList<KeyValuePair<NodePort, NodePort>> Connections { get; private set; }
	}

	/// <summary>
	/// Connected nodes of a page, sources before their targets; graphs of one AppDomainId share an application domain.
	/// </summary>
	[Serializable]
	public class LogicGraph
	{
		private readonly Dictionary<string, NodeDescription> nodeDescriptions = new Dictionary<string, NodeDescription>();
		private readonly List<KeyValuePair<NodePort, NodePort>> connections = new List<KeyValuePair<NodePort, NodePort>>();

		public string PageName { get; set; }

		public string PageId { get; set; }

		public int AppDomainId { get; set; }

		/// <summary>
		/// The nodes by id, in the order they were added.
		/// </summary>
		public IDictionary<string, NodeDescription> NodeDescriptions => nodeDescriptions;

		public IList<KeyValuePair<NodePort, NodePort>> Connections => connections;

		public void Add(string nodeId, NodeDescription nodeDescription)
		{
			nodeDescriptions.Add(nodeId, nodeDescription);
		}

		public void Add(NodePort from, NodePort to)
		{
			connections.Add(new KeyValuePair<NodePort, NodePort>(from, to));
		}
	}
}
