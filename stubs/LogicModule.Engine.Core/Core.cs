// Stand-in for the logic engine's core (LogicModule.Engine.Core): the base of its remoting objects, its exceptions,
// the port description and the metadata of a node type. Not the engine's code; written from the editor's calls (013, 016).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using LogicModule.Engine.Core.LogicPageModel;
using LogicModule.ObjectModel;
using LogicModule.ObjectModel.TypeSystem;

namespace LogicModule.Engine.Core
{
	/// <summary>
	/// An object reached from other application domains through remoting, living as long as its domain.
	/// </summary>
	public abstract class MarshalByRefObjectDisposableBase : MarshalByRefObject, IDisposable
	{
		public override object InitializeLifetimeService()
		{
			return null;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
		}
	}

	/// <summary>
	/// A node could not be loaded, created or run.
	/// </summary>
	[Serializable]
	public class LogicNodeException : Exception
	{
		public LogicNodeException(string message)
			: base(message)
		{
		}

		public LogicNodeException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		protected LogicNodeException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}

	/// <summary>
	/// Items of a node's configuration that name no port or hold a value the port refuses.
	/// </summary>
	[Serializable]
	public class InvalidConfigurationException : Exception
	{
		public InvalidConfigurationException(IEnumerable<string> invalidItems)
			: base("Invalid configuration items: " + string.Join(", ", invalidItems))
		{
			InvalidItems = new List<string>(invalidItems).ToArray();
		}

		protected InvalidConfigurationException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			InvalidItems = (string[])info.GetValue("InvalidItems", typeof(string[]));
		}

		public string[] InvalidItems { get; private set; }

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("InvalidItems", InvalidItems);
		}
	}

	public enum LogLevel
	{
		Debug,
		Info,
		Warning,
		Error
	}

	/// <summary>
	/// Whether a port is an input, an output or may be either.
	/// </summary>
	public enum PortType
	{
		Input,
		Output,
		Both,
		Any,
		Buffer
	}

	/// <summary>
	/// A port of a node as the engine describes it: its name (the value object's), type and how the editor shows it.
	/// </summary>
	[Serializable]
	public class Port : INotifyPropertyChanged
	{
		public Port()
		{
			SameTypes = new List<string>();
		}

		[field: NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;

		public string Name { get; set; }

		public string PortTypeName { get; set; }

		public PortType InputOrOutput { get; set; }

		public bool IsInputAsDefault { get; set; }

		public bool IsDefaultShown { get; set; }

		/// <summary>
		/// The ports whose type follows this port's type.
		/// </summary>
		public IList<string> SameTypes { get; private set; }

		public bool IsRequired { get; set; }

		public bool IsTitleParameter { get; set; }

		public int DisplayOrder { get; set; }

		public int InitOrder { get; set; }

		protected virtual void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}

	/// <summary>
	/// Where the assembly of a node type (its full type name) in a version lies.
	/// </summary>
	[Serializable]
	public class NodeMetadata
	{
		public string Name { get; set; }

		public string Version { get; set; }

		public string AssemblyPath { get; set; }

		/// <summary>
		/// The key of a node type in a version, e.g. LogicModule.Nodes.AndGate@1.0.
		/// </summary>
		public static string BuildStreamId(string nodeType, string version)
		{
			return nodeType + "@" + version;
		}

		public static string BuildStreamId(NodeDescription nodeDescription)
		{
			if (nodeDescription == null)
			{
				throw new ArgumentNullException(nameof(nodeDescription));
			}
			return BuildStreamId(nodeDescription.Type, nodeDescription.Version);
		}
	}

	/// <summary>
	/// The editor service of a node run outside the editor: no port groups are kept.
	/// </summary>
	public class NullEditorService : IEditorService, INodeContextService
	{
		public void ClearAllSharedTypeRegistration(ILogicNode node)
		{
		}

		public ISharedTypeToken RegisterSharedType(ILogicNode node, params IValueObject[] ports)
		{
			return new NullToken();
		}

		private sealed class NullToken : ISharedTypeToken
		{
			public void Unregister()
			{
			}
		}
	}
}
