// Stand-in for the logic engine's object model (LogicModule.ObjectModel.TypeSystem): the value objects (ports) of
// the nodes. A value object stores its value, keeps it in its limits and raises ValueSet. Written from the nodes' calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace LogicModule.ObjectModel.TypeSystem
{
	/// <summary>
	/// A port's value.
	/// </summary>
	public interface IValueObject
	{
		string Name { get; }

		IPortType PortType { get; }

		object Value { get; set; }

		bool HasValue { get; }

		/// <summary>
		/// True when the value was set since the node's last run.
		/// </summary>
		bool WasSet { get; }

		/// <summary>
		/// What the editor shows of the port's limits (MinValue, MaxValue, Unit, OutOfRangeBehavior, AcceptedAccessTypes).
		/// </summary>
		IDictionary<string, object> Metadata { get; }

		event EventHandler<ValueChangedEventArgs> ValueSet;

		bool ValueEquals(object value);

		/// <summary>
		/// The value as it would be stored: converted and kept in the limits; a value refused throws.
		/// </summary>
		object Validate(object value);
	}

	[Serializable]
	public class ValueChangedEventArgs : EventArgs
	{
		public ValueChangedEventArgs(string name, object oldValue, object newValue)
		{
			Name = name;
			OldValue = oldValue;
			NewValue = newValue;
		}

		public string Name { get; private set; }

		public object OldValue { get; private set; }

		public object NewValue { get; private set; }
	}

	/// <summary>
	/// What a value object with limits does with a value outside them. Constrained and Reject refuse it with an
	/// exception, Clamp and Saturate set the nearest limit, Ignore keeps the old value.
	/// </summary>
	public enum OutOfRangeBehavior
	{
		Constrained,
		Clamp,
		Saturate,
		Reject,
		Ignore
	}

	[Flags]
	public enum DataPointAccess
	{
		None = 0,
		Read = 1,
		Write = 2,
		Event = 4,
		ReadWrite = Read | Write,
		WriteReadEvent = Read | Write | Event
	}

	/// <summary>
	/// A data point of the bus: its address, its port type and how it may be accessed.
	/// </summary>
	[Serializable]
	public class DataPoint
	{
		public DataPoint(string address, string portType, DataPointAccess accessType)
		{
			Address = address;
			PortType = portType;
			AccessType = accessType;
		}

		public string Address { get; private set; }

		public string PortType { get; private set; }

		public DataPointAccess AccessType { get; private set; }

		/// <summary>What else the editor knows of the data point (range, unit, format ...), by name.</summary>
		public IDictionary<string, string> Metadata { get; } = new Dictionary<string, string>();
	}

	/// <summary>A value that can't be converted to a port's type.</summary>
	[Serializable]
	public class ValueObjectConversionException : Exception
	{
		public ValueObjectConversionException(string message)
			: base(message)
		{
		}
	}

	/// <summary>A value outside a port's range.</summary>
	[Serializable]
	public class ValueObjectOutOfRangeException : Exception
	{
		public ValueObjectOutOfRangeException(string message)
			: base(message)
		{
		}
	}

	[Serializable]
	public abstract class ValueObject : IValueObject
	{
		private object value;

		protected ValueObject(IPortType portType, string name)
		{
			PortType = portType;
			Name = name;
		}

		public string Name { get; private set; }

		public IPortType PortType { get; private set; }

		public bool HasValue { get; private set; }

		public bool WasSet { get; private set; }

		[field: NonSerialized]
		public event EventHandler<ValueChangedEventArgs> ValueSet;

		public IDictionary<string, object> Metadata
		{
			get
			{
				var metadata = new Dictionary<string, object>();
				AddMetadata(metadata);
				return metadata;
			}
		}

		object IValueObject.Value
		{
			get { return value; }
			set { SetRawValue(value); }
		}

		protected object RawValue => value;

		public bool ValueEquals(object other)
		{
			return Equals(value, other);
		}

		public object Validate(object newValue)
		{
			newValue = ConvertValue(newValue);
			return newValue == null || Limit(ref newValue) ? newValue : value;
		}

		public override string ToString()
		{
			return HasValue ? Convert.ToString(value, CultureInfo.InvariantCulture) : string.Empty;
		}

		internal void ResetWasSet()
		{
			WasSet = false;
		}

		/// <summary>
		/// Gives the value without marking it set or raising ValueSet.
		/// </summary>
		protected void InitializeValue(object defaultValue)
		{
			value = ConvertValue(defaultValue);
			HasValue = value != null;
		}

		protected void SetRawValue(object newValue)
		{
			newValue = ConvertValue(newValue);
			if (newValue != null && !Limit(ref newValue))
			{
				return;
			}
			var oldValue = value;
			value = newValue;
			HasValue = newValue != null;
			WasSet = true;
			ValueSet?.Invoke(this, new ValueChangedEventArgs(Name, oldValue, newValue));
		}

		protected virtual object ConvertValue(object newValue)
		{
			return newValue;
		}

		protected virtual void AddMetadata(IDictionary<string, object> metadata)
		{
		}

		/// <summary>
		/// Keeps a value in the limits; false drops it.
		/// </summary>
		protected virtual bool Limit(ref object newValue)
		{
			return true;
		}
	}

	[Serializable]
	public abstract class ValueObject<T> : ValueObject
	{
		protected ValueObject(IPortType portType, string name, object defaultValue)
			: base(portType, name)
		{
			InitializeValue(defaultValue);
		}

		public T Value
		{
			get { return HasValue ? (T)RawValue : default(T); }
			set { SetRawValue(value); }
		}

		public static implicit operator T(ValueObject<T> valueObject)
		{
			return valueObject.Value;
		}

		protected override object ConvertValue(object newValue)
		{
			if (newValue == null || newValue is T)
			{
				return newValue;
			}
			return Convert.ChangeType(newValue, typeof(T), CultureInfo.InvariantCulture);
		}
	}

	/// <summary>
	/// A value object with optional lower and upper limits.
	/// </summary>
	[Serializable]
	public abstract class RangeValueObject<T> : ValueObject<T>
		where T : struct, IComparable<T>
	{
		protected RangeValueObject(IPortType portType, string name, object defaultValue)
			: base(portType, name, defaultValue)
		{
		}

		public T? MinValue { get; set; }

		public T? MaxValue { get; set; }

		public OutOfRangeBehavior OutOfRangeBehavior { get; set; }

		public string Unit { get; set; }

		protected override void AddMetadata(IDictionary<string, object> metadata)
		{
			if (MinValue.HasValue) metadata.Add("MinValue", MinValue.Value);
			if (MaxValue.HasValue) metadata.Add("MaxValue", MaxValue.Value);
			if (Unit != null) metadata.Add("Unit", Unit);
			metadata.Add("OutOfRangeBehavior", OutOfRangeBehavior);
		}

		protected override bool Limit(ref object newValue)
		{
			var candidate = (T)newValue;
			T? limit = MinValue.HasValue && candidate.CompareTo(MinValue.Value) < 0 ? MinValue
				: MaxValue.HasValue && candidate.CompareTo(MaxValue.Value) > 0 ? MaxValue
				: null;
			if (!limit.HasValue)
			{
				return true;
			}
			switch (OutOfRangeBehavior)
			{
				case OutOfRangeBehavior.Clamp:
				case OutOfRangeBehavior.Saturate:
					newValue = limit.Value;
					return true;
				case OutOfRangeBehavior.Ignore:
					return false;
				default:
					throw new ArgumentOutOfRangeException(Name, newValue, "Value out of range " + MinValue + " .. " + MaxValue);
			}
		}
	}

	[Serializable]
	public class BoolValueObject : ValueObject<bool>
	{
		public BoolValueObject(IPortType portType, string name, object defaultValue)
			: base(portType, name, defaultValue)
		{
		}
	}

	[Serializable]
	public class IntValueObject : RangeValueObject<int>
	{
		public IntValueObject(IPortType portType, string name, object defaultValue)
			: base(portType, name, defaultValue)
		{
		}
	}

	[Serializable]
	public class DoubleValueObject : RangeValueObject<double>
	{
		public DoubleValueObject(IPortType portType, string name, object defaultValue)
			: base(portType, name, defaultValue)
		{
		}
	}

	[Serializable]
	public class TimeSpanValueObject : RangeValueObject<TimeSpan>
	{
		public TimeSpanValueObject(IPortType portType, string name, object defaultValue)
			: base(portType, name, defaultValue)
		{
		}
	}

	[Serializable]
	public class DateTimeValueObject : ValueObject<DateTime>
	{
		public DateTimeValueObject(IPortType portType, string name, object defaultValue)
			: base(portType, name, defaultValue)
		{
		}
	}

	[Serializable]
	public class StringValueObject : ValueObject<string>
	{
		public StringValueObject(IPortType portType, string name, object defaultValue)
			: base(portType, name, defaultValue)
		{
		}
	}

	[Serializable]
	public class AnyValueObject : ValueObject<object>
	{
		public AnyValueObject(IPortType portType, string name, object defaultValue)
			: base(portType, name, defaultValue)
		{
		}
	}

	/// <summary>
	/// One of a fixed list of strings.
	/// </summary>
	[Serializable]
	public class EnumValueObject : ValueObject<string>
	{
		public EnumValueObject(EnumPortType portType, string name, object defaultValue)
			: base(portType, name, defaultValue)
		{
		}

		public string[] AllowedValues => ((EnumPortType)PortType).AllowedValues;

		protected override bool Limit(ref object newValue)
		{
			if (!AllowedValues.Contains((string)newValue))
			{
				throw new ArgumentOutOfRangeException(Name, newValue, "Value not allowed");
			}
			return true;
		}
	}

	[Serializable]
	public class DataPointValueObject : ValueObject<DataPoint>
	{
		public DataPointValueObject(IPortType portType, string name, object defaultValue)
			: base(portType, name, defaultValue)
		{
		}

		public DataPointAccess AcceptedAccessTypes { get; set; }

		protected override void AddMetadata(IDictionary<string, object> metadata)
		{
			metadata.Add("AcceptedAccessTypes", AcceptedAccessTypes);
		}
	}

	/// <summary>
	/// A value made of the member values of a <see cref="StructPortType"/>, each a value object of its own.
	/// </summary>
	[Serializable]
	public class StructValueObject : ValueObject<IDictionary<string, object>>
	{
		public StructValueObject(StructPortType portType, string name)
			: base(portType, name, null)
		{
			Members = new Dictionary<string, IValueObject>();
			foreach (var member in portType.Members)
			{
				Members.Add(member.Key, ((PortTypeBase)member.Value).CreateValueObject(member.Key, null));
			}
		}

		public IDictionary<string, IValueObject> Members { get; private set; }
	}
}
