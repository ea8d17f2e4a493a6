// Stand-in for the logic engine's object model (LogicModule.ObjectModel): the node base classes, port attributes
// and validation result that the logic nodes derive from and use. Not the engine's code; written from the nodes' calls.
using System;
using System.Globalization;
using System.Resources;

namespace LogicModule.ObjectModel
{
	/// <summary>
	/// A logic node as the engine sees it.
	/// </summary>
	public interface ILogicNode
	{
		void Startup();

		void Execute();

		ValidationResult Validate(string language);

		string Localize(string language, string key);
	}

	/// <summary>
	/// Base class of every logic node.
	/// </summary>
	public abstract class LogicNodeBase : ILogicNode
	{
		private ResourceManager resourceManager;

		protected LogicNodeBase()
		{
		}

		protected LogicNodeBase(INodeContext context)
		{
		}

		/// <summary>
		/// The resources of the node's assembly, named like the assembly.
		/// </summary>
		protected ResourceManager ResourceManager
		{
			get
			{
				var assembly = GetType().Assembly;
				return resourceManager ?? (resourceManager = new ResourceManager(assembly.GetName().Name, assembly));
			}
		}

		/// <summary>
		/// Called once after the ports got their configured values and before the first Execute.
		/// </summary>
		public virtual void Startup()
		{
		}

		/// <summary>
		/// Called when inputs were set.
		/// </summary>
		public abstract void Execute();

		/// <summary>
		/// Checks the configuration; the base accepts every configuration.
		/// </summary>
		public virtual ValidationResult Validate(string language)
		{
			return new ValidationResult();
		}

		/// <summary>
		/// Localized text of a key from the node's resources, or the key itself.
		/// </summary>
		public virtual string Localize(string language, string key)
		{
			return ResourceManager.GetString(key, GetCulture(language)) ?? key;
		}

		protected static CultureInfo GetCulture(string language)
		{
			try
			{
				return CultureInfo.GetCultureInfo(language ?? string.Empty);
			}
			catch (CultureNotFoundException)
			{
				return CultureInfo.InvariantCulture;
			}
		}
	}

	/// <summary>
	/// Node whose numbered ports (prefix plus number, e.g. Input3) are localized as the prefix's text and the number.
	/// </summary>
	public abstract class LocalizablePrefixLogicNodeBase : LogicNodeBase
	{
		private readonly string prefix;

		protected LocalizablePrefixLogicNodeBase(INodeContext context, string prefix)
			: base(context)
		{
			this.prefix = prefix;
		}

		public override string Localize(string language, string key)
		{
			int number;
			if (key != null && key.Length > prefix.Length && key.StartsWith(prefix, StringComparison.Ordinal)
				&& int.TryParse(key.Substring(prefix.Length), NumberStyles.None, CultureInfo.InvariantCulture, out number))
			{
				return base.Localize(language, prefix) + " " + number.ToString(CultureInfo.InvariantCulture);
			}
			return base.Localize(language, key);
		}
	}

	/// <summary>
	/// Result of <see cref="ILogicNode.Validate"/>.
	/// </summary>
	[Serializable]
	public class ValidationResult
	{
		public bool HasError { get; set; }

		public string Message { get; set; }
	}

	/// <summary>
	/// Marks a property of a node as a port.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public abstract class PortAttribute : Attribute
	{
		protected PortAttribute()
		{
			IsDefaultShown = true;
			IsInput = true;
		}

		public bool IsRequired { get; set; }

		public bool IsDefaultShown { get; set; }

		public bool IsInput { get; set; }

		public bool AsTitle { get; set; }

		public int DisplayOrder { get; set; }

		public int InitOrder { get; set; }
	}

	public sealed class InputAttribute : PortAttribute
	{
	}

	public sealed class OutputAttribute : PortAttribute
	{
	}

	public sealed class ParameterAttribute : PortAttribute
	{
	}

	/// <summary>
	/// A service of the device (bus, persistence) could not be reached.
	/// </summary>
	[Serializable]
	public class CommunicationException : Exception
	{
		public CommunicationException()
		{
		}

		public CommunicationException(string message)
			: base(message)
		{
		}
	}
}
