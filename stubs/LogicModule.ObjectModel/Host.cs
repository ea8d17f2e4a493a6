// Stand-in for the logic engine's side of the object model: the node context and small working services a host
// hands to the nodes (in-memory persistence and data points, a scheduler on a clock the host advances), and the
// engine's run step. Not the engine's code; the device's engine and bus are not here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using LogicModule.ObjectModel.TypeSystem;

// The engine's core clears the set marks of a page's configuration.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("LogicModule.Engine.Core")]

namespace LogicModule.ObjectModel
{
	/// <summary>
	/// A node context holding the services by their interface.
	/// </summary>
	public class NodeContext : INodeContext
	{
		private readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

		public NodeContext Add<T>(T service)
		{
			services[typeof(T)] = service;
			return this;
		}

		public T GetService<T>()
		{
			object service;
			return services.TryGetValue(typeof(T), out service) ? (T)service : default(T);
		}
	}

	/// <summary>
	/// Runs actions at their due time on a clock that the host advances.
	/// </summary>
	public class SchedulerService : ISchedulerService, INodeContextService
	{
		private readonly List<Tuple<DateTime, SchedulerToken, Action>> actions = new List<Tuple<DateTime, SchedulerToken, Action>>();

		public SchedulerService(DateTime now)
		{
			Now = now;
		}

		public DateTime Now { get; private set; }

		public SchedulerToken InvokeAt(DateTime dueTime, Action action)
		{
			var token = new SchedulerToken();
			actions.Add(Tuple.Create(dueTime, token, action));
			return token;
		}

		public SchedulerToken InvokeIn(TimeSpan delay, Action action)
		{
			return InvokeAt(Now + delay, action);
		}

		public bool Remove(SchedulerToken schedulerToken)
		{
			return actions.RemoveAll(entry => entry.Item2 == schedulerToken) > 0;
		}

		/// <summary>
		/// Moves the clock on, running each action that falls due in order of its time.
		/// </summary>
		public void Advance(TimeSpan span)
		{
			var end = Now + span;
			while (true)
			{
				// The first of the earliest: actions due at one time run in the order they were added.
				var next = actions.Where(entry => entry.Item1 <= end).OrderBy(entry => entry.Item1).FirstOrDefault();
				if (next == null)
				{
					break;
				}
				actions.Remove(next);
				if (next.Item1 > Now)
				{
					Now = next.Item1;
				}
				next.Item3();
			}
			Now = end;
		}
	}

	/// <summary>
	/// Keeps node values in memory.
	/// </summary>
	public class PersistenceService : IPersistenceService, INodeContextService
	{
		private readonly Dictionary<Tuple<ILogicNode, string>, string> values = new Dictionary<Tuple<ILogicNode, string>, string>();

		public string GetValue(ILogicNode node, string key)
		{
			string value;
			return values.TryGetValue(Tuple.Create(node, key), out value) ? value : null;
		}

		public void SetValue(ILogicNode node, string key, string value)
		{
			values[Tuple.Create(node, key)] = value;
		}
	}

	/// <summary>
	/// Data points in memory: a value written to an address is kept and handed to every value object registered there.
	/// </summary>
	public class DataPointService : IDataPointService, INodeContextService
	{
		private readonly Dictionary<string, object> values = new Dictionary<string, object>();
		private readonly Dictionary<IValueObject, string> events = new Dictionary<IValueObject, string>();

		public void RegisterEvent(string address, IValueObject valueObject)
		{
			events[valueObject] = address;
		}

		public void UnregisterEvent(IValueObject valueObject)
		{
			events.Remove(valueObject);
		}

		public object GetValue(string address, IPortType portType)
		{
			object value;
			return values.TryGetValue(address, out value) ? value : null;
		}

		public void SetValue(string address, IValueObject valueObject)
		{
			Write(address, valueObject.Value);
		}

		/// <summary>
		/// A value arriving on the bus at an address.
		/// </summary>
		public void Write(string address, object value)
		{
			values[address] = value;
			foreach (var registered in events.Where(entry => entry.Value == address).Select(entry => entry.Key).ToList())
			{
				registered.Value = value;
			}
		}
	}

	/// <summary>
	/// Keeps the groups of ports that share one type, per node.
	/// </summary>
	public class EditorService : IEditorService, INodeContextService
	{
		private readonly Dictionary<ILogicNode, List<IValueObject[]>> groups = new Dictionary<ILogicNode, List<IValueObject[]>>();

		public void ClearAllSharedTypeRegistration(ILogicNode node)
		{
			groups.Remove(node);
		}

		public ISharedTypeToken RegisterSharedType(ILogicNode node, params IValueObject[] ports)
		{
			List<IValueObject[]> nodeGroups;
			if (!groups.TryGetValue(node, out nodeGroups))
			{
				groups.Add(node, nodeGroups = new List<IValueObject[]>());
			}
			nodeGroups.Add(ports);
			return new SharedTypeToken(() => nodeGroups.Remove(ports));
		}

		private sealed class SharedTypeToken : ISharedTypeToken
		{
			private Action unregister;

			internal SharedTypeToken(Action unregister)
			{
				this.unregister = unregister;
			}

			public void Unregister()
			{
				unregister?.Invoke();
				unregister = null;
			}
		}
	}

	/// <summary>
	/// The engine's run step: a node runs, then the set marks of all its ports are cleared.
	/// </summary>
	public static class NodeRuntime
	{
		public static void Execute(ILogicNode node)
		{
			node.Execute();
			foreach (var port in GetPorts(node).OfType<ValueObject>())
			{
				port.ResetWasSet();
			}
		}

		/// <summary>
		/// The value objects of the properties marked as input, output or parameter, lists included.
		/// </summary>
		public static IEnumerable<IValueObject> GetPorts(ILogicNode node)
		{
			foreach (var property in node.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
				.Where(p => p.IsDefined(typeof(PortAttribute), true)))
			{
				var value = property.GetValue(node);
				var list = value as IEnumerable;
				foreach (var item in list != null ? list.OfType<IValueObject>() : new[] { value as IValueObject })
				{
					if (item != null)
					{
						yield return item;
					}
				}
			}
		}
	}
}
