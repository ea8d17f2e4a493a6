using System;
using System.Linq;
using System.Reflection;

namespace Selsatia.Sollemex.Universal.Attributes
{
    /// <summary>
    /// Reads attributes placed on enum values.
    /// </summary>
    public static class AttributeBase
    {
        /// <summary>
        /// The first attribute of the given type on the enum value's field, or null when the value
        /// is no enum value or carries none.
        /// </summary>
        public static TAttribute GetAttribute<TAttribute>(object value) where TAttribute : Attribute
        {
            if (!(value is Enum))
            {
                return null;
            }

            var field = value.GetType().GetField(value.ToString(), BindingFlags.Public | BindingFlags.Static);
            return field?.GetCustomAttributes(typeof(TAttribute), false).OfType<TAttribute>().FirstOrDefault();
        }
    }
}
