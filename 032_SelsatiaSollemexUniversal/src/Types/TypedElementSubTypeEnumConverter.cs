/*
 * Maps between TypedElementSubTypeEnum values and display strings such as "Building Part" through
 * the System.ComponentModel TypeConverter interface. ConvertFrom matches the exact, case-sensitive
 * string and logs a warning before returning null on a miss. ConvertTo writes the same strings
 * back and throws TypedElementSubTypeEnumConverterException for a value that has no case. The
 * static logger is the only shared state.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Reflection;

using Selsatia.Sollemex.Universal.Exceptions;
using Selsatia.Sollemex.Universal.Logging;

using log4net;

namespace Selsatia.Sollemex.Universal.Types
{
    /// <summary>
    /// TypedElementSubType String Enum converter
    /// </summary>
    public class TypedElementSubTypeEnumConverter : TypeConverter
    {
        /// <summary>
        /// The logger is created once per type; in this static initializer DeclaringType resolves
        /// to TypedElementSubTypeEnumConverter.
        /// </summary>
        private static readonly ILog Log = EnUsLogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Can the converter convert string to typedelementsubtypeenum
        /// </summary>
        /// <param name="context">Context</param>
        /// <param name="sourceType">source type</param>
        /// <returns>true if string, else false</returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, System.Type sourceType)
        {
            // Only string is reported as a convertible source; any other type, or null, gives
            // false.
            if (sourceType == typeof(string))
                return true;

            return false;
        }

        /// <summary>
        /// Can converter convert typedelementsubtypeenum to string
        /// </summary>
        /// <param name="context">Context.</param>
        /// <param name="destinationType">Destination type.</param>
        /// <returns>True if TypedElementSubTypeEnum else false.</returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, System.Type destinationType)
        {
            // The result depends only on destinationType being the enum type itself; ConvertTo
            // does not read destinationType.
            if (destinationType == typeof(TypedElementSubTypeEnum))
                return true;

            return false;
        }

        /// <summary>
        /// Convert string to TypedElementSubTypeEnum
        /// </summary>
        /// <param name="context">context</param>
        /// <param name="culture">culture</param>
        /// <param name="value">value</param>
        /// <returns>corresponding typedelementsubtypenum</returns>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // This is a direct cast, so a non-string value throws InvalidCastException; null
            // passes through to the switch and reaches default.
            string subtype = (string)value;

            // There is no lower-casing here, so matching is exact and case-sensitive: "Room"
            // matches, but "room" falls through to default. Multi-word names keep their space, so
            // "Building Part" matches while "BuildingPart" does not.
            switch (subtype)
            {
                case "Building":
                    return TypedElementSubTypeEnum.Building;

                case "Building Part":
                    return TypedElementSubTypeEnum.BuildingPart;

                case "Floor":
                    return TypedElementSubTypeEnum.Floor;

                case "Stairs":
                    return TypedElementSubTypeEnum.Stairs;

                case "Corridor":
                    return TypedElementSubTypeEnum.Corridor;

                case "Room":
                    return TypedElementSubTypeEnum.Room;

                case "Control Cabinet":
                    return TypedElementSubTypeEnum.ControlCabinet;

                case "Collection":
                    return TypedElementSubTypeEnum.Collection;

                case "Security Area":
                    return TypedElementSubTypeEnum.SecurityArea;

                // An unmatched string is logged with the invariant culture, and null is returned
                // instead of throwing; the empty string has no label and also ends here.
                default:
                    Log.Warn(
                        string.Format(
                            CultureInfo.InvariantCulture,
                            "Unable to convert '{0}' to TypedElementSubTypeEnum",
                            subtype));
                    return null;
            }
        }

        /// <summary>
        /// Convert TypedElementSubTypeEnum to string
        /// </summary>
        /// <param name="context">context</param>
        /// <param name="culture">culture</param>
        /// <param name="value">value as TypedElementSubTypeEnum</param>
        /// <param name="destinationType">destination type</param>
        /// <returns>string representation of typedelementsubtypeenum</returns>        
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, System.Type destinationType)
        {
            // The unboxing cast throws for a null value or an unrelated type. Each string returned
            // here equals a ConvertFrom label, so the listed members round-trip.
            switch ((TypedElementSubTypeEnum)value)
            {
                case TypedElementSubTypeEnum.Building:
                    return "Building";

                case TypedElementSubTypeEnum.BuildingPart:
                    return "Building Part";

                case TypedElementSubTypeEnum.ControlCabinet:
                    return "Control Cabinet";

                case TypedElementSubTypeEnum.Corridor:
                    return "Corridor";

                case TypedElementSubTypeEnum.Floor:
                    return "Floor";

                case TypedElementSubTypeEnum.Room:
                    return "Room";

                case TypedElementSubTypeEnum.Stairs:
                    return "Stairs";

                case TypedElementSubTypeEnum.Collection:
                    return "Collection";

                case TypedElementSubTypeEnum.SecurityArea:
                    return "Security Area";

                // Any member without a case reaches this branch and throws, and NoSubType is one
                // of them; an undefined numeric value is formatted through the enum's ToString.
                default:
                    throw new TypedElementSubTypeEnumConverterException(
                        string.Format(
                            CultureInfo.InvariantCulture,
                            "Unable to convert {0}, to string representation.",
                            (TypedElementSubTypeEnum)value));
            }
        }
    }
}
