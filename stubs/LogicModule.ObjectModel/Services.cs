// Stand-in for the logic engine's object model (LogicModule.ObjectModel): the services a node gets from its context.
// Not the engine's code; the shapes follow the nodes' calls and the editor engine's implementations (016).
using System;
using LogicModule.ObjectModel.TypeSystem;

namespace LogicModule.ObjectModel
{
	/// <summary>
	/// What the host hands to a node's constructor.
	/// </summary>
	public interface INodeContext
	{
		T GetService<T>();
	}

	/// <summary>
	/// Marks a service that a node context hands out.
	/// </summary>
	public interface INodeContextService
	{
	}

	/// <summary>
	/// Creates the value objects (ports) of a node.
	/// </summary>
	public interface ITypeService
	{
		BoolValueObject CreateBool(string id, string name, bool? defaultValue = null);

		IntValueObject CreateInt(string id, string name, int? defaultValue = null);

		DoubleValueObject CreateDouble(string id, string name, double? defaultValue = null, string unit = null, string unitSuffix = null);

		TimeSpanValueObject CreateTimeSpan(string id, string name, TimeSpan? defaultValue = null, string unit = null);

		DateTimeValueObject CreateDateTime(string id, string name, DateTime? defaultValue = null);

		StringValueObject CreateString(string id, string name, string defaultValue = null);

		EnumValueObject CreateEnum(string id, string name, string[] allowedValues, string defaultValue = null);

		AnyValueObject CreateAny(string id, string name, object defaultValue = null);

		/// <summary>
		/// Creates a value object of the port type registered under <paramref name="id"/>.
		/// </summary>
		IValueObject CreateValueObject(string id, string name, object defaultValue);
	}

	/// <summary>
	/// Runs actions at a time.
	/// </summary>
	public interface ISchedulerService
	{
		DateTime Now { get; }

		SchedulerToken InvokeAt(DateTime dueTime, Action action);

		SchedulerToken InvokeIn(TimeSpan delay, Action action);

		bool Remove(SchedulerToken schedulerToken);
	}

	/// <summary>
	/// Identifies a scheduled action; copies of a token handed across application domains stay equal.
	/// </summary>
	[Serializable]
	public class SchedulerToken
	{
		private readonly Guid id = Guid.NewGuid();

		public override bool Equals(object obj)
		{
			return (obj as SchedulerToken)?.id == id;
		}

		public override int GetHashCode()
		{
			return id.GetHashCode();
		}
	}

	/// <summary>
	/// The editor's service: which ports of a node share one type.
	/// </summary>
	public interface IEditorService
	{
		void ClearAllSharedTypeRegistration(ILogicNode node);

		ISharedTypeToken RegisterSharedType(ILogicNode node, params IValueObject[] ports);
	}

	/// <summary>
	/// A registered group of ports sharing one type.
	/// </summary>
	public interface ISharedTypeToken
	{
		void Unregister();
	}

	/// <summary>
	/// Keeps values of a node across restarts.
	/// </summary>
	public interface IPersistenceService
	{
		string GetValue(ILogicNode node, string key);

		void SetValue(ILogicNode node, string key, string value);
	}

	/// <summary>
	/// Reads, writes and watches the data points of the bus.
	/// </summary>
	public interface IDataPointService
	{
		void RegisterEvent(string address, IValueObject valueObject);

		object GetValue(string address, IPortType portType);

		void SetValue(string address, IValueObject valueObject);

		void UnregisterEvent(IValueObject valueObject);
	}
}
