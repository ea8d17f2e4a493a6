// Stand-in for the logic engine's object model (LogicModule.ObjectModel.TypeSystem): the port types and the type
// service that creates the nodes' value objects by type id. Written from the nodes' calls.
using System;
using System.Collections.Generic;

namespace LogicModule.ObjectModel.TypeSystem
{
	/// <summary>
	/// The type of a port, registered under its name (the type id, e.g. BINARY).
	/// </summary>
	public interface IPortType
	{
		string Name { get; }
	}

	public abstract class PortTypeBase : IPortType
	{
		protected PortTypeBase(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }

		public abstract IValueObject CreateValueObject(string name, object defaultValue);
	}

	public class AnyPortType : PortTypeBase
	{
		public AnyPortType(string name) : base(name) { }

		public override IValueObject CreateValueObject(string name, object defaultValue) => new AnyValueObject(this, name, defaultValue);
	}

	public class BoolPortType : PortTypeBase
	{
		public BoolPortType(string name) : base(name) { }

		public override IValueObject CreateValueObject(string name, object defaultValue) => new BoolValueObject(this, name, defaultValue);
	}

	public class IntPortType : PortTypeBase
	{
		public IntPortType(string name) : base(name) { }

		public override IValueObject CreateValueObject(string name, object defaultValue) => new IntValueObject(this, name, defaultValue);
	}

	public class DoublePortType : PortTypeBase
	{
		public DoublePortType(string name) : base(name) { }

		public override IValueObject CreateValueObject(string name, object defaultValue) => new DoubleValueObject(this, name, defaultValue);
	}

	public class TimeSpanPortType : PortTypeBase
	{
		public TimeSpanPortType(string name) : base(name) { }

		public override IValueObject CreateValueObject(string name, object defaultValue) => new TimeSpanValueObject(this, name, defaultValue);
	}

	public class DateTimePortType : PortTypeBase
	{
		public DateTimePortType(string name) : base(name) { }

		public override IValueObject CreateValueObject(string name, object defaultValue) => new DateTimeValueObject(this, name, defaultValue);
	}

	public class StringPortType : PortTypeBase
	{
		public StringPortType(string name) : base(name) { }

		public override IValueObject CreateValueObject(string name, object defaultValue) => new StringValueObject(this, name, defaultValue);
	}

	public class DataPointPortType : PortTypeBase
	{
		public DataPointPortType(string name) : base(name) { }

		public override IValueObject CreateValueObject(string name, object defaultValue) => new DataPointValueObject(this, name, defaultValue);
	}

	public class EnumPortType : PortTypeBase
	{
		public EnumPortType(string name, string[] allowedValues) : base(name)
		{
			AllowedValues = allowedValues;
		}

		public string[] AllowedValues { get; private set; }

		public override IValueObject CreateValueObject(string name, object defaultValue) => new EnumValueObject(this, name, defaultValue);
	}

	/// <summary>
	/// Creates value objects; knows the engine's basic type ids and every enum type created through it.
	/// </summary>
	public class TypeService : ITypeService
	{
		private readonly Dictionary<string, PortTypeBase> portTypes = new Dictionary<string, PortTypeBase>();

		public TypeService()
		{
			foreach (var id in new[] { "BINARY", "BOOL" }) Register(new BoolPortType(id));
			foreach (var id in new[] { "INTEGER", "BYTE" }) Register(new IntPortType(id));
			foreach (var id in new[] { "NUMBER", "FLOAT", "PERCENT", "DEGREE" }) Register(new DoublePortType(id));
			Register(new TimeSpanPortType("TIMESPAN"));
			Register(new DateTimePortType("DATE"));
			Register(new StringPortType("STRING"));
			Register(new AnyPortType("ANY"));
			Register(new DataPointPortType("DATAPOINT"));
		}

		public BoolValueObject CreateBool(string id, string name, bool? defaultValue = null) =>
			new BoolValueObject(Get(id, () => new BoolPortType(id)), name, defaultValue);

		public IntValueObject CreateInt(string id, string name, int? defaultValue = null) =>
			new IntValueObject(Get(id, () => new IntPortType(id)), name, defaultValue);

		public DoubleValueObject CreateDouble(string id, string name, double? defaultValue = null, string unit = null, string unitSuffix = null) =>
			new DoubleValueObject(Get(id, () => new DoublePortType(id)), name, defaultValue) { Unit = unitSuffix ?? unit };

		public TimeSpanValueObject CreateTimeSpan(string id, string name, TimeSpan? defaultValue = null, string unit = null) =>
			new TimeSpanValueObject(Get(id, () => new TimeSpanPortType(id)), name, defaultValue) { Unit = unit };

		public DateTimeValueObject CreateDateTime(string id, string name, DateTime? defaultValue = null) =>
			new DateTimeValueObject(Get(id, () => new DateTimePortType(id)), name, defaultValue);

		public StringValueObject CreateString(string id, string name, string defaultValue = null) =>
			new StringValueObject(Get(id, () => new StringPortType(id)), name, defaultValue);

		public AnyValueObject CreateAny(string id, string name, object defaultValue = null) =>
			new AnyValueObject(Get(id, () => new AnyPortType(id)), name, defaultValue);

		public EnumValueObject CreateEnum(string id, string name, string[] allowedValues, string defaultValue = null)
		{
			var portType = new EnumPortType(id, allowedValues);
			Register(portType);
			return new EnumValueObject(portType, name, defaultValue);
		}

		public IValueObject CreateValueObject(string id, string name, object defaultValue)
		{
			PortTypeBase portType;
			if (id == null || !portTypes.TryGetValue(id, out portType))
			{
				throw new ArgumentException("Unknown port type " + id, nameof(id));
			}
			return portType.CreateValueObject(name, defaultValue);
		}

		private void Register(PortTypeBase portType)
		{
			portTypes[portType.Name] = portType;
		}

		private T Get<T>(string id, Func<T> create)
			where T : PortTypeBase
		{
			PortTypeBase portType;
			if (!portTypes.TryGetValue(id, out portType))
			{
				Register(portType = create());
			}
			var typed = portType as T;
			if (typed == null)
			{
				throw new ArgumentException("Port type " + id + " is no " + typeof(T).Name, nameof(id));
			}
			return typed;
		}
	}
}
