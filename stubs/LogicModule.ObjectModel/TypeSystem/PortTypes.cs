// Stand-in for the logic engine's object model (LogicModule.ObjectModel.TypeSystem): the port types and the type
// service that creates the nodes' value objects by type id. Written from the nodes' calls and the editor engine's (016).
using System;
using System.Collections.Generic;
using LogicModule.ObjectModel.TypeSystem.Registration;

namespace LogicModule.ObjectModel.TypeSystem
{
	/// <summary>
	/// The type of a port, registered under its name (the type id, e.g. BINARY).
	/// </summary>
	public interface IPortType
	{
		string Name { get; }

		/// <summary>
		/// The more general type this one is derived from; null for ANY, the root.
		/// </summary>
		IPortType BaseType { get; }

		/// <summary>
		/// True when a value of this type fits a port of <paramref name="portType"/>: the same type or one of its bases.
		/// </summary>
		bool IsAssignableTo(IPortType portType);
	}

	[Serializable]
	public abstract class PortTypeBase : IPortType
	{
		protected PortTypeBase(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }

		public IPortType BaseType { get; internal set; }

		public bool IsAssignableTo(IPortType portType)
		{
			for (IPortType type = this; type != null && portType != null; type = type.BaseType)
			{
				if (type.Name == portType.Name)
				{
					return true;
				}
			}
			return false;
		}

		public abstract IValueObject CreateValueObject(string name, object defaultValue);

		/// <summary>
		/// A type of the same kind under another name, derived from this one.
		/// </summary>
		internal PortTypeBase Derive(string name)
		{
			var derived = (PortTypeBase)MemberwiseClone();
			derived.Name = name;
			derived.BaseType = this;
			return derived;
		}
	}

	[Serializable]
	public class AnyPortType : PortTypeBase
	{
		public AnyPortType(string name) : base(name) { }

		public override IValueObject CreateValueObject(string name, object defaultValue) => new AnyValueObject(this, name, defaultValue);
	}

	[Serializable]
	public class BoolPortType : PortTypeBase
	{
		public BoolPortType(string name) : base(name) { }

		public override IValueObject CreateValueObject(string name, object defaultValue) => new BoolValueObject(this, name, defaultValue);
	}

	[Serializable]
	public class IntPortType : PortTypeBase
	{
		public IntPortType(string name) : base(name) { }

		public override IValueObject CreateValueObject(string name, object defaultValue) => new IntValueObject(this, name, defaultValue);
	}

	[Serializable]
	public class DoublePortType : PortTypeBase
	{
		public DoublePortType(string name) : base(name) { }

		public override IValueObject CreateValueObject(string name, object defaultValue) => new DoubleValueObject(this, name, defaultValue);
	}

	[Serializable]
	public class TimeSpanPortType : PortTypeBase
	{
		public TimeSpanPortType(string name) : base(name) { }

		public override IValueObject CreateValueObject(string name, object defaultValue) => new TimeSpanValueObject(this, name, defaultValue);
	}

	[Serializable]
	public class DateTimePortType : PortTypeBase
	{
		public DateTimePortType(string name) : base(name) { }

		public override IValueObject CreateValueObject(string name, object defaultValue) => new DateTimeValueObject(this, name, defaultValue);
	}

	[Serializable]
	public class StringPortType : PortTypeBase
	{
		public StringPortType(string name) : base(name) { }

		public override IValueObject CreateValueObject(string name, object defaultValue) => new StringValueObject(this, name, defaultValue);
	}

	[Serializable]
	public class DataPointPortType : PortTypeBase
	{
		public DataPointPortType(string name) : base(name) { }

		public override IValueObject CreateValueObject(string name, object defaultValue) => new DataPointValueObject(this, name, defaultValue);
	}

	[Serializable]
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
	/// A port type made of named members, each of its own type.
	/// </summary>
	[Serializable]
	public class StructPortType : PortTypeBase
	{
		public StructPortType(string name, IDictionary<string, IPortType> members) : base(name)
		{
			Members = members;
		}

		public IDictionary<string, IPortType> Members { get; private set; }

		public override IValueObject CreateValueObject(string name, object defaultValue) => new StructValueObject(this, name);
	}

	/// <summary>
	/// Creates value objects by type id; the types are those of its <see cref="PortTypeManager"/>. A type id not known
	/// yet is registered on first use, derived from the basic type of the value object asked for.
	/// </summary>
	public class TypeService : ITypeService
	{
		private readonly PortTypeManager typeManager;

		public TypeService()
			: this(new PortTypeManager())
		{
		}

		public TypeService(PortTypeManager typeManager)
		{
			this.typeManager = typeManager;
		}

		/// <summary>
		/// Registers a port type with the type manager.
		/// </summary>
		public virtual void RegisterType(PortTypeDefinition definition)
		{
			typeManager.RegisterType(definition);
		}

		public BoolValueObject CreateBool(string id, string name, bool? defaultValue = null) =>
			new BoolValueObject(Get<BoolPortType>(id, "BINARY"), name, defaultValue);

		public IntValueObject CreateInt(string id, string name, int? defaultValue = null) =>
			new IntValueObject(Get<IntPortType>(id, "INTEGER"), name, defaultValue);

		public DoubleValueObject CreateDouble(string id, string name, double? defaultValue = null, string unit = null, string unitSuffix = null) =>
			new DoubleValueObject(Get<DoublePortType>(id, "NUMBER"), name, defaultValue) { Unit = unitSuffix ?? unit };

		public TimeSpanValueObject CreateTimeSpan(string id, string name, TimeSpan? defaultValue = null, string unit = null) =>
			new TimeSpanValueObject(Get<TimeSpanPortType>(id, "TIMESPAN"), name, defaultValue) { Unit = unit };

		public DateTimeValueObject CreateDateTime(string id, string name, DateTime? defaultValue = null) =>
			new DateTimeValueObject(Get<DateTimePortType>(id, "DATE"), name, defaultValue);

		public StringValueObject CreateString(string id, string name, string defaultValue = null) =>
			new StringValueObject(Get<StringPortType>(id, "STRING"), name, defaultValue);

		public AnyValueObject CreateAny(string id, string name, object defaultValue = null) =>
			new AnyValueObject(Get<AnyPortType>(id, "ANY"), name, defaultValue);

		public EnumValueObject CreateEnum(string id, string name, string[] allowedValues, string defaultValue = null)
		{
			RegisterType(new PortTypeDefinition(id, "STRING") { AllowedValues = allowedValues });
			return new EnumValueObject((EnumPortType)typeManager.GetPortType(id), name, defaultValue);
		}

		public IValueObject CreateValueObject(string id, string name, object defaultValue)
		{
			var portType = id == null ? null : typeManager.TryGetPortType(id) as PortTypeBase;
			if (portType == null)
			{
				throw new ArgumentException("Unknown port type " + id, nameof(id));
			}
			return portType.CreateValueObject(name, defaultValue);
		}

		private T Get<T>(string id, string basicTypeId)
			where T : PortTypeBase
		{
			if (typeManager.TryGetPortType(id) == null)
			{
				RegisterType(new PortTypeDefinition(id, basicTypeId));
			}
			var typed = typeManager.GetPortType(id) as T;
			if (typed == null)
			{
				throw new ArgumentException("Port type " + id + " is no " + typeof(T).Name, nameof(id));
			}
			return typed;
		}
	}
}
