using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace Selsatia.Sollemex.Universal.Converter
{
    /// <summary>
    /// Provides an abstract base class for a custom enum type converter.
    /// </summary>
    /// <typeparam name="TEnum">Enum type.</typeparam>
    public abstract class CustomEnumTypeConverterBase<TEnum> : TypeConverter
    {
        /// <summary>
        /// Gets the corresponding enum values as strings.
        /// </summary>
        protected abstract Dictionary<TEnum, string> EnumValueDictionary { get; }

        /// <summary>
        /// Gets default value to be used if no valid conversion is found.
        /// </summary>
        public virtual TEnum GetDefault => EnumValueDictionary.First().Key;

        /// <inheritdoc/>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string);
        }

        /// <inheridoc/>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(TEnum);
        }

        /// <inheritdoc/>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var valueString = value?.ToString();
            // Null input, or text that matches no entry, returns GetDefault. When two entries
            // share a text, the first in dictionary order wins.
            if (valueString != null && EnumValueDictionary.Values.Any(enumString => AreEqualUsingCulture(enumString, valueString, culture)))
            {
                return EnumValueDictionary.FirstOrDefault(entry => AreEqualUsingCulture(entry.Value, valueString, culture)).Key;
            }

            return GetDefault;
        }

        /// <inheritdoc/>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // A boxed enum passes this test for a nullable TEnum too. A null value, or one missing
            // from the dictionary, gives an empty string, not an exception.
            if (value is TEnum)
            {
                var enumValue = (TEnum)value;
                if (EnumValueDictionary.ContainsKey(enumValue))
                {
                    return EnumValueDictionary[enumValue];
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Compares an enum text with a text to parse using the current culture.
        /// </summary>
        /// <param name="enumText">Text from an enum type.</param>
        /// <param name="valueText">Text to parse.</param>
        /// <param name="culture">Culture to use for comparing.</param>
        bool AreEqualUsingCulture(string enumText, string valueText, CultureInfo culture = null)
        {
            // CompareOptions.None is case-sensitive, so "utf-8" does not match "UTF-8". A null
            // culture falls back to the invariant culture.
            return (culture ?? CultureInfo.InvariantCulture).CompareInfo.Compare(enumText, valueText, CompareOptions.None) == 0;
        }
    }
}
