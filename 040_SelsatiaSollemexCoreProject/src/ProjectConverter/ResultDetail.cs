/*
 * Wraps any value as a conversion result detail with an optional detail type, and returns the
 * value either as text or as a typed reference. A nested class holds the fields of a component
 * mismatch.
 */
using System;
using Selsatia.Sollemex.Core.Contracts.ProjectConverter;

namespace Selsatia.Sollemex.Core.Project.ProjectConverter
{
    public class ResultDetail : IResultDetail
    {
		private readonly object value;

		/// <summary>
		/// With this constructor, Type keeps the enum's default value.
		/// </summary>
		public ResultDetail(object value)
		{
			this.value = value;
		}

		public ResultDetail(object value, ResultDetailTypeEnum type) : this(value)
		{
			Type = type;
		}

		public ResultDetailTypeEnum Type { get; internal set; }

        public override string ToString()
		{
			// Appends the wrapped value on a new line after the default type name, so a null value
			// prints as an empty "Value: ".
			return $"{base.ToString()}{Environment.NewLine}Value: {value}";
		}

		public TContent Content<TContent>() where TContent : class
		{
			// Uses "as", so a value of another type, or a null value, gives null rather than an
			// exception.
			return value as TContent;
		}

        public class ComponentMismatch : IComponentMismatch
        {
            public string HostingPackageId { get; internal set; }
            public string BusAddress { get; internal set; }
            public string TypeName { get; internal set; }
            public string Version { get; internal set; }
            public string Line { get; internal set; }
        }
    }
}
