// Stand-in for the logic engine's core (LogicModule.Engine.Core.Interfaces): what the editor sees of a running node,
// the node context factory, the node library lookup, the device's app value store and the engine's log.
// Not the engine's code; written from the editor's calls (013, 016).
using System;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Threading.Tasks;
using LogicModule.ObjectModel;
using LogicModule.ObjectModel.TypeSystem;

namespace LogicModule.Engine.Core.Interfaces
{
	/// <summary>
	/// A created node: its ports and values; ValueChanged tells of every port value set.
	/// </summary>
	public interface INodeRuntime
	{
		event EventHandler<ValueChangedEventArgs> ValueChanged;

		/// <summary>
		/// The node's full type name.
		/// </summary>
		string NodeFullName { get; }

		/// <summary>
		/// The ports that match the filter, each with its value object.
		/// </summary>
		IList<Tuple<Port, IValueObject>> GetPorts(Func<Port, bool> filter);

		void SetValue(string portName, object value);

		/// <summary>
		/// Sets the ports named by the keys, in their init order; items that name no port or hold a refused value
		/// throw <see cref="InvalidConfigurationException"/> after the others are set.
		/// </summary>
		void ApplyConfiguration(IDictionary<string, object> configuration);

		ValidationResult Validate(string language);

		string Localize(string language, string name);

		string[] Localize(string language, string[] names);
	}

	/// <summary>
	/// A node runtime in the node's own domain, holding the node.
	/// </summary>
	public interface INodeRuntimeWithNode : INodeRuntime
	{
		ILogicNode Node { get; }
	}

	/// <summary>
	/// Creates the node context of an application domain from the registered service creators.
	/// </summary>
	public interface INodeContextFactory
	{
		/// <summary>
		/// Registers the implementation created for a service, with its constructor's arguments; the arguments reach the
		/// node's domain, so they are serializable or remoting objects.
		/// </summary>
		void RegisterServiceCreator(Type serviceType, Type implementationType, params object[] arguments);

		/// <summary>
		/// A handle to a new node context created in <paramref name="appDomain"/>.
		/// </summary>
		IObjectHandle Create(AppDomain appDomain);
	}

	/// <summary>
	/// Finds the assembly of a node type in a version.
	/// </summary>
	public interface INodeExtractor
	{
		string GetNodeAssemblyPath(string fileContainerId, string nodeType, string version);
	}

	/// <summary>
	/// The device's store of app values, behind the persistence service of the nodes.
	/// </summary>
	public interface IGdsAdapterPersistence
	{
		Task SetAppValueAsync(string key, string value);

		Task<string> GetAppValueAsync(string key);

		Task DeleteAppValueAsync(string key);
	}

	public enum Location
	{
		Engine,
		Node
	}

	public interface ILogger
	{
		LogLevel LogLevel { get; set; }

		void LogDebug(Location location, string message, params object[] parameters);

		void LogError(Location location, string message, params object[] parameters);

		void LogInfo(Location location, string message, params object[] parameters);

		void LogWarning(Location location, string message, params object[] parameters);
	}
}
