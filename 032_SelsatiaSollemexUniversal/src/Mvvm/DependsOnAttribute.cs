using System;

namespace Selsatia.Sollemex.Universal.Mvvm
{
    /// <summary>
    ///     Attributes class that specifies to DependencyModelViewModel
    ///     the chaining relation between the attributes.
    ///     When attribute1 has been changed, attribute2 is also
    ///     going to be nofitied.
    ///     use as attribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = true)]
    public sealed class DependsOnAttribute : Attribute
    {
        /// <summary>
        /// Each named property is also notified when the decorated property changes; the attribute
        /// may be applied several times.
        /// </summary>
        public DependsOnAttribute(params string[] properties)
        {
            this.properties = properties;
        }

        public string[] Properties
        {
            get { return properties; }
        }

        private readonly string[] properties;
    }
}
