// Stand-in for the logic engine's object model (LogicModule.ObjectModel.TypeSystem.Registration and .Internal): the
// registry of port types by name, the definition a type is registered with, and the further numeric types the editor
// names. Written from the calls of the type service and the editor engine (016).
using System;
using System.Collections.Generic;
using System.Linq;
using LogicModule.ObjectModel.TypeSystem.Internal;

namespace LogicModule.ObjectModel.TypeSystem.Registration
{
	/// <summary>
	/// Describes a port type to register: its name and the type it derives from; an enum type lists its allowed
	/// values, a struct type its members (member name to type name).
	/// </summary>
	[Serializable]
	public class PortTypeDefinition
	{
		public PortTypeDefinition(string name, string baseTypeName)
		{
			Name = name;
			BaseTypeName = baseTypeName;
		}

		public string Name { get; private set; }

		public string BaseTypeName { get; private set; }

		public string[] AllowedValues { get; set; }

		public IDictionary<string, string> Members { get; set; }
	}

	/// <summary>
	/// The port types by name. Knows the engine's basic types, all derived from ANY; a registered definition replaces
	/// a type of the same name.
	/// </summary>
	public class PortTypeManager
	{
		private readonly Dictionary<string, PortTypeBase> portTypes = new Dictionary<string, PortTypeBase>();

		public PortTypeManager()
		{
			var any = new AnyPortType("ANY");
			portTypes.Add(any.Name, any);
			foreach (var portType in new PortTypeBase[]
			{
				new BoolPortType("BINARY"), new BoolPortType("BOOL"), new IntPortType("INTEGER"), new BytePortType("BYTE"),
				new DoublePortType("NUMBER"), new DoublePortType("FLOAT"), new DoublePortType("PERCENT"), new DoublePortType("DEGREE"),
				new TimeSpanPortType("TIMESPAN"), new DateTimePortType("DATE"), new StringPortType("STRING"), new DataPointPortType("DATAPOINT")
			})
			{
				portType.BaseType = any;
				portTypes.Add(portType.Name, portType);
			}
		}

		public void RegisterType(PortTypeDefinition definition)
		{
			if (definition == null)
			{
				throw new ArgumentNullException(nameof(definition));
			}
			lock (portTypes)
			{
				var baseType = GetPortType(definition.BaseTypeName) as PortTypeBase;
				PortTypeBase portType;
				if (definition.AllowedValues != null)
				{
					portType = new EnumPortType(definition.Name, definition.AllowedValues) { BaseType = baseType };
				}
				else if (definition.Members != null)
				{
					portType = new StructPortType(definition.Name, definition.Members.ToDictionary(member => member.Key, member => GetPortType(member.Value))) { BaseType = baseType };
				}
				else
				{
					portType = baseType.Derive(definition.Name);
				}
				portTypes[definition.Name] = portType;
			}
		}

		/// <summary>
		/// The type registered under the name; an unknown name throws.
		/// </summary>
		public IPortType GetPortType(string portTypeName)
		{
			var portType = TryGetPortType(portTypeName);
			if (portType == null)
			{
				throw new ArgumentException("Unknown port type " + portTypeName, nameof(portTypeName));
			}
			return portType;
		}

		public IPortType TryGetPortType(string portTypeName)
		{
			lock (portTypes)
			{
				PortTypeBase portType;
				return portTypeName != null && portTypes.TryGetValue(portTypeName, out portType) ? portType : null;
			}
		}
	}
}

namespace LogicModule.ObjectModel.TypeSystem.Internal
{
	[Serializable]
	public class BytePortType : IntPortType
	{
		public BytePortType(string name) : base(name) { }
	}

	[Serializable]
	public class UShortPortType : IntPortType
	{
		public UShortPortType(string name) : base(name) { }
	}

	[Serializable]
	public class UIntPortType : IntPortType
	{
		public UIntPortType(string name) : base(name) { }
	}

	[Serializable]
	public class LongPortType : IntPortType
	{
		public LongPortType(string name) : base(name) { }
	}

	[Serializable]
	public class ULongPortType : IntPortType
	{
		public ULongPortType(string name) : base(name) { }
	}
}
