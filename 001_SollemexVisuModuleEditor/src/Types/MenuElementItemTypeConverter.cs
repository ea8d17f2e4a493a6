/*
 * Converts MenuElementItemType values to and from strings for the TypeConverter system. Unparsable
 * strings are logged and yield null instead of throwing. Values that cannot be named raise
 * MenuElementItemTypeConverterException, declared at the end of the file.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using Selsatia.Sollemex.Universal.Logging;
using log4net;

namespace Sollemex.VisuModule.Editor.Types
{
    public class MenuElementItemTypeConverter : TypeConverter
    {
        /// <summary>
        /// Only strings are accepted as a source, matching the cast in ConvertFrom.
        /// </summary>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reports conversion support only when the destination is MenuElementItemType itself.
        /// </summary>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(MenuElementItemType))
            {
                return true;
            }
            return false;
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // The direct cast throws InvalidCastException for any non-string value, while null
            // passes through to the warning branch.
            var stringValue = (string)value;
            // Enum.IsDefined with a string matches member names case-sensitively. So "menuitem"
            // fails, is logged, and returns null, while "MenuItem" parses to the boxed enum value.
            if (stringValue != null && Enum.IsDefined(typeof(MenuElementItemType), stringValue))
            {
                return Enum.Parse(typeof(MenuElementItemType), stringValue);
            }
            Log.Warn(string.Format(CultureInfo.InvariantCulture, "Unable to convert '{0}' to MenuElementItemType", stringValue));
            return null;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Unboxing throws if the value is not a MenuElementItemType. Values that are not
            // defined members throw the exception declared below.
            switch ((MenuElementItemType)value)
            {
                case MenuElementItemType.MenuItem :
                    return "MenuItem";
                case MenuElementItemType.BuildingStructure :
                    return "BuildingStructure";
                case MenuElementItemType.ChannelView :
                    return "ChannelView";
                default:
                    // Defined members beyond the three listed cases fall back to their enum name
                    // via ToString.
                    if (Enum.IsDefined(typeof(MenuElementItemType), value))
                    {
                        return value.ToString();
                    }
                    throw new MenuElementItemTypeConverterException(string.Format(CultureInfo.InvariantCulture, "Unable to convert {0}, to string representation.", (MenuElementItemType)value));
            }
        }

        /// <summary>
        /// One static logger is shared by all converter instances and named after the declaring
        /// type.
        /// </summary>
        private static readonly ILog Log = EnUsLogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }

    /// <summary>
    /// Exception carrying the message for enum values that have no string representation.
    /// </summary>
    public class MenuElementItemTypeConverterException : global::Selsatia.Sollemex.Universal.Exceptions.ExceptionBase
        {
            public MenuElementItemTypeConverterException()
            {
            }

            public MenuElementItemTypeConverterException(string message)
                : base(message)
            {
            }

            public MenuElementItemTypeConverterException(string message, Exception exception)
                : base(message, exception)
            {
            }

            protected MenuElementItemTypeConverterException(System.Runtime.Serialization.SerializationInfo serializationInfo, System.Runtime.Serialization.StreamingContext context)
                : base(serializationInfo, context)
            {
            }
        }
}
