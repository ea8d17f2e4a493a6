using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Selsatia.Sollemex.Universal.Exceptions;

namespace Selsatia.Sollemex.Universal.Converter
{
    /// <summary>
    ///     Provides a base enum converter which maps enum values to strings
    ///     using a modifier for the enum names and one for the parsed strings.
    /// </summary>
    /// <typeparam name="TEnum">Enum type.</typeparam>
    public abstract class DefaultEnumTypeConverterBase<TEnum> : TypeConverter
    {
        /// <summary>
        /// The func to modify the enum name string.
        /// </summary>
        private readonly Func<string, string> enumModifier = enm => enm;

        /// <summary>
        /// Applied to incoming text before comparison. The single-argument constructor sets it to
        /// identity.
        /// </summary>
        private readonly Func<string, string> stringModifier = txt => txt;

        /// <summary>
        /// initializes a new instance of <see cref="DefaultEnumTypeConverterBase{TEnum}"/>.
        /// </summary>
        /// <param name="enumModifier">The func to modify the enum name string.</param>
        protected DefaultEnumTypeConverterBase(Func<string, string> enumModifier): this(enumModifier, str => str)
        {
        }

        /// <summary>
        /// initializes a new instance of <see cref="DefaultEnumTypeConverterBase{TEnum}"/>.
        /// </summary>
        protected DefaultEnumTypeConverterBase(Func<string, string> enumModifier, Func<string, string> stringModifier)
        {
            this.enumModifier = enumModifier;
            this.stringModifier = stringModifier;
        }

        /// <inheritdoc />
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string);
        }

        /// <inheridoc />
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(TEnum);
        }

        /// <inheritdoc />
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Null input becomes an empty string, which matches no enum name unless enumModifier
            // can produce an empty string.
            var validValue = value != null ? stringModifier(value.ToString()) : string.Empty;

            var validEnumValues = Enum.GetValues(typeof(TEnum)).Cast<TEnum>();
            // Uses ordinal, case-sensitive string equality after both modifiers. With the
            // upper-case converter, Utf8 becomes "UTF8": input "UTF8" matches, but "utf8" does
            // not, since the input is not upper-cased.
            if (validEnumValues.Any(enm => enumModifier(enm.ToString()).Equals(validValue)) == false)
            {
                // Unmatched text yields null, not an exception or a default value.
                return null;
            }

            // Single throws InvalidOperationException if two values render to the same text. This
            // happens when names differ only in case under the upper-case converter, or when two
            // names share one value.
            return validEnumValues.Single(enm => enumModifier(enm.ToString()).Equals(validValue));
        }

        /// <inheritdoc />
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value,
            Type destinationType)
        {
            // A null value throws here before the null check below is reached. The result is
            // always a string, whatever destinationType is.
            var s = enumModifier(value.ToString());
            // Only reached when the modifier itself returns null.
            if (s == null)
            {
                throw new EnumTypeConverterException(string.Format(CultureInfo.InvariantCulture,
                    "Unable to convert {0}({1}), to string representation.", value, value.GetType().Name));
            }
            return s;
        }
    }
}
