namespace Selsatia.Sollemex.Universal.Types
{
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design.Serialization;
	using System.Globalization;
	using System.Reflection;

	using Logging;

	using Exceptions;

    /// <summary>
    ///     Converts <see cref="TypedElementTypeEnum"/> values to and from their string representation.
    /// </summary>
    /// <seealso cref="TypeConverter" />
    public class TypedElementTypeEnumConverter : TypeConverter
    {
        /// <summary>
        ///     The log
        /// </summary>
        private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        ///     Determines whether this instance [can convert from] the specified context.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="sourceType">Type of the source.</param>
        /// <returns><c>true</c> if this instance [can convert from] the specified context; otherwise, <c>false</c>.</returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Only strings are accepted as input, matching ConvertFrom, which casts its value to
            // string without checking.
            if (sourceType == typeof(string))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        ///     Determines whether this instance [can convert to] the specified context.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="destinationType">Type of the destination.</param>
        /// <returns><c>true</c> if this instance [can convert to] the specified context; otherwise, <c>false</c>.</returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // ConvertTo does not read destinationType; it always returns a string.
            if (destinationType == typeof(TypedElementTypeEnum))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        ///     Converts from.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="culture">The culture.</param>
        /// <param name="value">The value.</param>
        /// <returns>The converted value, or null if the value is unknown.</returns>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // A non-string value throws InvalidCastException here, while a null value gets through
            // the cast and ends in the warning and null result.
            var convertString = (string)value;
            // Matching is exact and case-sensitive, so "zone" or " Zone" is not recognized.
            switch (convertString)
            {
                case "Location":
                    return TypedElementTypeEnum.Location;
                case "Trade":
                    return TypedElementTypeEnum.Trade;
                case "Favorite":
                    return TypedElementTypeEnum.Favorite;
                case "Zone":
                    return TypedElementTypeEnum.Zone;
                case "Generic":
                    return TypedElementTypeEnum.Generic;

            }

            // Unrecognized text is logged and yields null instead of throwing, so callers must
            // expect a null result.
            Log.Warn(string.Format(CultureInfo.InvariantCulture, "Unable to convert '{0}' to TypedElementTypeEnum", convertString));
            return null;
        }

        /// <summary>
        ///     Converts to.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="culture">The culture.</param>
        /// <param name="value">The value.</param>
        /// <param name="destinationType">Type of the destination.</param>
        /// <returns>The string representation of the value.</returns>
        /// <exception cref="TypedElementTypeEnumConverterException">The value has no string representation.</exception>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Unboxing throws NullReferenceException when value is null.
            switch ((TypedElementTypeEnum)value)
            {
                case TypedElementTypeEnum.Favorite:
                    return "Favorite";
                case TypedElementTypeEnum.Generic:
                    return "Generic";
                case TypedElementTypeEnum.Location:
                    return "Location";
                case TypedElementTypeEnum.Trade:
                    return "Trade";
                case TypedElementTypeEnum.Zone:
                    return "Zone";
                // Unknown and undefined numeric values have no text form, so text and enum
                // round-trip only for the five named members.
                case TypedElementTypeEnum.Unknown:
                default:
                    throw new TypedElementTypeEnumConverterException(string.Format(CultureInfo.InvariantCulture, "Unable to convert {0}, to string representation.", (TypedElementTypeEnum)value));
            }
        }
    }
}
