using System;

namespace Selsatia.Sollemex.Core.Discovery
{
    /// <summary>
    /// Marks a property that holds the header text of another property of the same view model.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class DescriptionForAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DescriptionForAttribute"/> class.
        /// </summary>
        /// <param name="propertyName">The name of the described property.</param>
        public DescriptionForAttribute(string propertyName)
        {
            this.PropertyName = propertyName;
        }

        /// <summary>
        /// Gets the name of the described property.
        /// </summary>
        public string PropertyName { get; }
    }
}
