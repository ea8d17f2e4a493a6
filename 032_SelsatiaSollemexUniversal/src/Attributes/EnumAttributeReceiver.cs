using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Selsatia.Sollemex.Universal.Interfaces.Attributes;

namespace Selsatia.Sollemex.Universal.Attributes
{
    /// <summary>
    /// Reads the description attributes of enum values: value to text, and text back to the value
    /// whose attribute carries it. Values without the attribute give null.
    /// </summary>
    public class EnumAttributeReceiver : IEnumAttributeReceiver
    {
        public string ReceiveAttributeValue<T>(Enum value) where T : IDescriptionAttribute
        {
            return value == null ? null : GetAttribute<T>(value.GetType(), value.ToString())?.Description;
        }

        public IEnumerable<string> ReceiveAttributesValues<T>(IEnumerable values) where T : IDescriptionAttribute
        {
            return values.OfType<Enum>().Select(ReceiveAttributeValue<T>).Where(description => description != null).ToList();
        }

        /// <summary>
        /// The target may be the enum type, its nullable form or a sequence of it.
        /// </summary>
        public object ReceiveEnumerationValue<T>(string description, Type targetType) where T : IDescriptionAttribute
        {
            var enumType = GetEnumType(targetType);
            if (enumType == null || description == null)
            {
                return null;
            }

            return Enum.GetNames(enumType)
                       .Where(name => GetAttribute<T>(enumType, name)?.Description == description)
                       .Select(name => Enum.Parse(enumType, name))
                       .FirstOrDefault();
        }

        public IEnumerable<object> ReceiveEnumerationsValues<T>(IEnumerable descriptions, Type targetType) where T : IDescriptionAttribute
        {
            return descriptions.OfType<string>().Select(description => ReceiveEnumerationValue<T>(description, targetType)).Where(value => value != null).ToList();
        }

        private static T GetAttribute<T>(Type enumType, string name) where T : IDescriptionAttribute
        {
            var field = enumType.GetField(name, BindingFlags.Public | BindingFlags.Static);
            return field == null ? default(T) : field.GetCustomAttributes(typeof(T), false).OfType<T>().FirstOrDefault();
        }

        private static Type GetEnumType(Type targetType)
        {
            if (targetType == null)
            {
                return null;
            }

            if (targetType.IsEnum)
            {
                return targetType;
            }

            var elementType = Nullable.GetUnderlyingType(targetType)
                              ?? targetType.GetElementType()
                              ?? targetType.GetGenericArguments().FirstOrDefault();
            return elementType != null && elementType.IsEnum ? elementType : null;
        }
    }
}
