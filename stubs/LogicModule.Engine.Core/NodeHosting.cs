// Stand-in for the logic engine's core (LogicModule.Engine.Core, .Editor): loads a node assembly into an application
// domain, creates the node there with a context built from registered service creators, and describes its ports.
// Not the engine's code; written from the editor's calls (013, 016).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using LogicModule.Engine.Core.Interfaces;
using LogicModule.ObjectModel;
using LogicModule.ObjectModel.TypeSystem;

namespace LogicModule.Engine.Core
{
	/// <summary>
	/// Creates the application domains the nodes run in.
	/// </summary>
	public static class AssemblyResolver
	{
		private const string BasePathKey = "LogicModule.BasePath";

		/// <summary>
		/// A new domain with the application base of this one, so the engine's and editor's assemblies load there too;
		/// relative node assembly paths are taken from <paramref name="basePath"/>.
		/// </summary>
		public static AppDomain CreateAppDomain(string name, string basePath)
		{
			var current = AppDomain.CurrentDomain.SetupInformation;
			var setup = new AppDomainSetup { ApplicationBase = current.ApplicationBase, ConfigurationFile = current.ConfigurationFile };
			var domain = AppDomain.CreateDomain(name, null, setup);
			domain.SetData(BasePathKey, basePath);
			return domain;
		}

		internal static string GetFullPath(string assemblyPath)
		{
			var basePath = AppDomain.CurrentDomain.GetData(BasePathKey) as string;
			return Path.IsPathRooted(assemblyPath) || basePath == null ? Path.GetFullPath(assemblyPath) : Path.Combine(basePath, assemblyPath);
		}
	}

	/// <summary>
	/// Holds the service creators and builds a node context from them in a given domain.
	/// </summary>
	public class NodeContextFactory : INodeContextFactory
	{
		private readonly List<ServiceCreator> creators = new List<ServiceCreator>();

		public void RegisterServiceCreator(Type serviceType, Type implementationType, params object[] arguments)
		{
			creators.RemoveAll(creator => creator.ServiceType == serviceType);
			creators.Add(new ServiceCreator { ServiceType = serviceType, ImplementationType = implementationType, Arguments = arguments ?? new object[0] });
		}

		public IObjectHandle Create(AppDomain appDomain)
		{
			if (appDomain == null)
			{
				throw new ArgumentNullException(nameof(appDomain));
			}
			return appDomain.CreateInstance(typeof(DomainNodeContext).Assembly.FullName, typeof(DomainNodeContext).FullName, false,
				BindingFlags.Default, null, new object[] { creators.ToArray() }, null, null);
		}
	}

	[Serializable]
	internal sealed class ServiceCreator
	{
		public Type ServiceType { get; set; }

		public Type ImplementationType { get; set; }

		public object[] Arguments { get; set; }
	}

	/// <summary>
	/// The node context of one domain: each service is created on first request and then shared by its nodes.
	/// </summary>
	internal sealed class DomainNodeContext : INodeContext, IDisposable
	{
		private readonly ServiceCreator[] creators;
		private readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

		public DomainNodeContext(ServiceCreator[] creators)
		{
			this.creators = creators;
		}

		public T GetService<T>()
		{
			lock (services)
			{
				object service;
				if (!services.TryGetValue(typeof(T), out service))
				{
					var creator = creators.FirstOrDefault(c => c.ServiceType == typeof(T));
					service = creator == null ? null : Activator.CreateInstance(creator.ImplementationType, creator.Arguments);
					services.Add(typeof(T), service);
				}
				return (T)service;
			}
		}

		public void Dispose()
		{
			lock (services)
			{
				foreach (var service in services.Values.OfType<IDisposable>())
				{
					service.Dispose();
				}
				services.Clear();
			}
		}
	}

	/// <summary>
	/// A node and its ports: the properties marked as input, output or parameter, lists of value objects included.
	/// Every value set on a port is told through ValueChanged.
	/// </summary>
	public class LogicNodeRuntime : INodeRuntimeWithNode
	{
		private readonly HashSet<IValueObject> watched = new HashSet<IValueObject>();

		public LogicNodeRuntime(ILogicNode node)
		{
			Node = node ?? throw new ArgumentNullException(nameof(node));
			Watch();
		}

		public event EventHandler<ValueChangedEventArgs> ValueChanged;

		public ILogicNode Node { get; private set; }

		public string NodeFullName => Node.GetType().FullName;

		public IList<Tuple<Port, IValueObject>> GetPorts(Func<Port, bool> filter)
		{
			return ReadPorts().Where(port => filter(port.Item1)).ToList();
		}

		public void SetValue(string portName, object value)
		{
			var port = ReadPorts().FirstOrDefault(p => p.Item1.Name == portName);
			if (port == null)
			{
				throw new ArgumentException("Unknown port " + portName, nameof(portName));
			}
			port.Item2.Value = value;
		}

		public void ApplyConfiguration(IDictionary<string, object> configuration)
		{
			var pending = new HashSet<string>(configuration.Keys);
			var invalid = new List<string>();
			// Setting a port may add ports (a counter and its list), so the ports are read again after each one.
			Tuple<Port, IValueObject> next;
			while ((next = ReadPorts().OrderBy(p => p.Item1.InitOrder).FirstOrDefault(p => pending.Contains(p.Item1.Name))) != null)
			{
				pending.Remove(next.Item1.Name);
				try
				{
					next.Item2.Value = configuration[next.Item1.Name];
					// A configured value is where the node starts, not a change its first run would see.
					(next.Item2 as ValueObject)?.ResetWasSet();
				}
				catch (Exception ex) when (ex is ArgumentException || ex is FormatException || ex is InvalidCastException || ex is OverflowException)
				{
					invalid.Add(next.Item1.Name);
				}
			}
			invalid.AddRange(pending);
			if (invalid.Count > 0)
			{
				throw new InvalidConfigurationException(invalid);
			}
		}

		public ValidationResult Validate(string language)
		{
			return Node.Validate(language);
		}

		public string Localize(string language, string name)
		{
			return Node.Localize(language, name);
		}

		public string[] Localize(string language, string[] names)
		{
			return names.Select(name => Node.Localize(language, name)).ToArray();
		}

		private IEnumerable<Tuple<Port, IValueObject>> ReadPorts()
		{
			foreach (var property in Node.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				var attribute = (PortAttribute)property.GetCustomAttributes(typeof(PortAttribute), true).FirstOrDefault();
				if (attribute == null)
				{
					continue;
				}
				var value = property.GetValue(Node);
				var list = value as IEnumerable;
				foreach (var valueObject in list != null ? list.OfType<IValueObject>() : new[] { value as IValueObject })
				{
					if (valueObject == null)
					{
						continue;
					}
					var port = new Port
					{
						Name = valueObject.Name,
						PortTypeName = valueObject.PortType.Name,
						InputOrOutput = attribute is OutputAttribute ? PortType.Output : PortType.Input,
						IsInputAsDefault = attribute is InputAttribute && attribute.IsInput,
						IsDefaultShown = attribute.IsDefaultShown,
						IsRequired = attribute.IsRequired,
						IsTitleParameter = attribute.AsTitle,
						DisplayOrder = attribute.DisplayOrder,
						InitOrder = attribute.InitOrder
					};
					yield return Tuple.Create(port, valueObject);
				}
			}
		}

		private void Watch()
		{
			foreach (var port in ReadPorts().Where(p => watched.Add(p.Item2)))
			{
				port.Item2.ValueSet += OnValueSet;
			}
		}

		private void OnValueSet(object sender, ValueChangedEventArgs args)
		{
			// A counter may have added ports, which are watched from now on.
			Watch();
			ValueChanged?.Invoke(this, args);
		}
	}

	/// <summary>
	/// Hands a node runtime to other domains through remoting.
	/// </summary>
	public class NodeRuntimeProxy : MarshalByRefObjectDisposableBase, INodeRuntime
	{
		private readonly INodeRuntime runtime;

		public NodeRuntimeProxy(INodeRuntime runtime)
		{
			this.runtime = runtime ?? throw new ArgumentNullException(nameof(runtime));
			// The proxy is the sender, so listeners in other domains get a remoting reference rather than the runtime.
			runtime.ValueChanged += (sender, args) => ValueChanged?.Invoke(this, args);
		}

		public event EventHandler<ValueChangedEventArgs> ValueChanged;

		public string NodeFullName => runtime.NodeFullName;

		public IList<Tuple<Port, IValueObject>> GetPorts(Func<Port, bool> filter) => runtime.GetPorts(filter);

		public void SetValue(string portName, object value) => runtime.SetValue(portName, value);

		public void ApplyConfiguration(IDictionary<string, object> configuration) => runtime.ApplyConfiguration(configuration);

		public ValidationResult Validate(string language) => runtime.Validate(language);

		public string Localize(string language, string name) => runtime.Localize(language, name);

		public string[] Localize(string language, string[] names) => runtime.Localize(language, names);
	}
}

namespace LogicModule.Engine.Core.Editor
{
	/// <summary>
	/// A node type found in its assembly; creates nodes of it with their configuration applied.
	/// </summary>
	public class NodeReflectionData
	{
		/// <summary>
		/// Loads the assembly; a missing file throws <see cref="FileNotFoundException"/>.
		/// </summary>
		public NodeReflectionData(string nodeTypeName, string assemblyPath)
		{
			var assembly = Assembly.LoadFrom(AssemblyResolver.GetFullPath(assemblyPath));
			NodeType = assembly.GetType(nodeTypeName, false);
		}

		/// <summary>
		/// The node's type; null when the assembly holds no type of that name.
		/// </summary>
		public Type NodeType { get; private set; }

		/// <summary>
		/// A runtime of a new node, or null when the type was not found.
		/// </summary>
		public INodeRuntime CreateNodeRuntime(INodeContext context, IDictionary<string, object> config)
		{
			if (NodeType == null)
			{
				return null;
			}
			var runtime = new LogicNodeRuntime((ILogicNode)Activator.CreateInstance(NodeType, context));
			if (config != null && config.Count > 0)
			{
				runtime.ApplyConfiguration(config);
			}
			return runtime;
		}
	}
}
