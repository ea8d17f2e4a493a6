/*
 * Maps between UiTypeEnum values and their string forms through the System.ComponentModel
 * TypeConverter interface. ConvertFrom matches the exact, case-sensitive string, including spaced
 * forms such as "Building Part", and logs a warning before returning null on a miss. ConvertTo
 * writes explicit strings for the spaced, numbered and NoSubType members and falls back to the
 * member name for the rest. It throws when the value is not a UiTypeEnum. The static logger is the
 * only shared state.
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
    /// UiType String Enum converter
    /// </summary>
    public class UiTypeEnumConverter : TypeConverter
    {
        /// <summary>
        /// The logger is created once per type; inside this static initializer, DeclaringType
        /// resolves to UiTypeEnumConverter.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Switch Statement for subtype values")]
        private static readonly ILog Log = EnUsLogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Can the converter convert string to uitypeenum
        /// </summary>
        /// <param name="context">Context</param>
        /// <param name="sourceType">source type</param>
        /// <returns>true if string, else false</returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, System.Type sourceType)
        {
            // Only string is reported as a convertible source; any other type, or a null
            // sourceType, gives false.
            if (sourceType == typeof(string)) return true;
            return false;
        }

        /// <summary>
        /// Can converter convert uityptenum to string
        /// </summary>
        /// <param name="context">Context.</param>
        /// <param name="destinationType">The target type for converting the enum to.</param>
        /// <returns>True if target type is uitypeenum or string, else false.</returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, System.Type destinationType)
        {
            // Both the enum type itself and string, the type ConvertTo produces, are accepted.
            if (destinationType == typeof(UiTypeEnum) || destinationType == typeof(string)) return true;
            return false;
        }

        /// <summary>
        /// Convert string to UiTypeEnum
        /// </summary>
        /// <param name="context">context</param>
        /// <param name="culture">culture</param>
        /// <param name="value">value</param>
        /// <returns>corresponding UITypeEnum</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", Justification = "everything fine with passed parameters")]
        [SuppressMessage("Microsoft.Readability", "CA1121:UseBuiltInTypeAlias", Justification = "Enum Values do not have a Type Alias")]
        [SuppressMessage("Microsoft.Readability", "CA1126:UseRelationalOperatorsOrObjectEqualsMethod", Justification = "UITypeEnum is based on Int32 type so this suppression doesnt make sense.")]
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // This is a direct cast, so a non-string value throws InvalidCastException; a null
            // value passes the cast and reaches default.
            string subtype = (string)value;

            // Matching is exact and case-sensitive, with no culture applied, so "kitchen" does not
            // match "Kitchen".
            switch (subtype)
            {
                // Both the empty string and "NoSubtype", written with a lower-case t, give
                // NoSubType; ConvertTo writes "NoSubtype", so that is the form that round-trips.
                case "":
                case "NoSubtype":
                    return UiTypeEnum.NoSubType;
                    
                case "Building":
                    return UiTypeEnum.Building;
                case "Building Part":
                    return UiTypeEnum.BuildingPart;
                case "Floor":
                    return UiTypeEnum.Floor;
                case "Stairs":
                    return UiTypeEnum.Stairs;
                case "Corridor":
                    return UiTypeEnum.Corridor;               
                case "Control Cabinet":
                    return UiTypeEnum.ControlCabinet;

                case "Collection":
                    return UiTypeEnum.Collection;
                
                // The numbered security areas use spaces and a trailing digit, so their strings
                // differ from their member names and need explicit cases in ConvertTo.
                case "Security Area 1":
                    return UiTypeEnum.SecurityArea1;
                case "Security Area 2":
                    return UiTypeEnum.SecurityArea2;
                case "Security Area 3":
                    return UiTypeEnum.SecurityArea3;
                case "Security Area 4":
                    return UiTypeEnum.SecurityArea4;

                // From here each label is spelled exactly as its member name, which is what lets
                // ConvertTo's ToString fallback produce strings that parse back, for example
                // DiningRoom to "DiningRoom".
                case "Room":
                    return UiTypeEnum.Room;
                case "Kitchen":
                    return UiTypeEnum.Kitchen;
                case "DiningRoom":
                    return UiTypeEnum.DiningRoom;
                case "LivingRoom":
                    return UiTypeEnum.LivingRoom;
                case "Bedroom":
                    return UiTypeEnum.Bedroom;
                case "Nursery":
                    return UiTypeEnum.Nursery;
                case "Workroom":
                    return UiTypeEnum.Workroom;
                case "VisitorsToilet":
                    return UiTypeEnum.VisitorsToilet;
                case "Bathroom":
                    return UiTypeEnum.Bathroom;
                case "ExerciseRoom":
                    return UiTypeEnum.ExerciseRoom;
                case "Office":
                    return UiTypeEnum.Office;
                case "ConferenceRoom":
                    return UiTypeEnum.ConferenceRoom;
                case "BreakRoom":
                    return UiTypeEnum.BreakRoom;
                case "CoffeeKitchen":
                    return UiTypeEnum.CoffeeKitchen;
                case "Reception":
                    return UiTypeEnum.Reception;
                case "Canteen":
                    return UiTypeEnum.Canteen;
                case "StoreRoom":
                    return UiTypeEnum.StoreRoom;

                // The device entries follow the same rule: each label equals the member name, so
                // adding a member here needs no ConvertTo case as long as the spelling matches.
                case "DoorWindowContactWireless":
                    return UiTypeEnum.DoorWindowContactWireless;
                
                case "SirenOutdoorWireless":
                    return UiTypeEnum.SirenOutdoorWireless;
                
                case "KeypadWireless":
                    return UiTypeEnum.KeypadWireless;
                
                case "SirenIndoorWireless":
                    return UiTypeEnum.SirenIndoorWireless;

                case "MotionDetectorWireless":
                    return UiTypeEnum.MotionDetectorWireless;
                
                case "MotionDetectorCamWireless":
                    return UiTypeEnum.MotionDetectorCamWireless;
                
                case "GlassBreakDetectorWireless":
                    return UiTypeEnum.GlassBreakDetectorWireless;
                
                case "SmokeDetectorWireless":
                    return UiTypeEnum.SmokeDetectorWireless;
                
                case "TechnicalContactWireless":
                    return UiTypeEnum.TechnicalContactWireless;
                
                case "DoorLockWireless":
                    return UiTypeEnum.DoorLockWireless;
                
                case "Keyfob":
                    return UiTypeEnum.Keyfob;

                case "ControlUnit":
                    return UiTypeEnum.ControlUnit;
                
                case "SirenOutdoor":
                    return UiTypeEnum.SirenOutdoor;

                case "Repeater":
                    return UiTypeEnum.Repeater;
                
                case "Keypad":
                    return UiTypeEnum.Keypad;
                
                case "SirenIndoor":
                    return UiTypeEnum.SirenIndoor;
                
                case "IOModule":
                    return UiTypeEnum.IOModule;
                
                case "IOModuleWireless":
                    return UiTypeEnum.IOModuleWireless;
                
                case "DoorWindowContact":
                    return UiTypeEnum.DoorWindowContact;
                
                case "GlassBreakDetector":
                    return UiTypeEnum.GlassBreakDetector;
                
                case "MotionDetector":
                    return UiTypeEnum.MotionDetector;
                
                case "MotionDetectorCam":
                    return UiTypeEnum.MotionDetectorCam;
                
                case "TechnicalContact":
                    return UiTypeEnum.TechnicalContact;

                // An unmatched string is logged with the invariant culture, quoting the raw input.
                default:
                    Log.Warn(
                        string.Format(
                            CultureInfo.InvariantCulture,
                            "Unable to convert '{0}' to TypedElementRoomSubTypeEnum",
                            subtype));
                    // An unknown string yields null instead of an exception.
                    return null;
            }
        }

        /// <summary>
        /// Convert Uityptenum to string 
        /// </summary>
        /// <param name="context">context</param>
        /// <param name="culture">culture</param>
        /// <param name="value">value as UITypeEnum</param>
        /// <param name="destinationType">destination type</param>
        /// <returns>string representation of uitypenum</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", Justification = "everything fine with passed parameters")]
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, System.Type destinationType)
        {
            // The pattern check is false for null and for any other type, so both skip the switch
            // and reach the throw below.
            if (value is UiTypeEnum)
            {
                var input = (UiTypeEnum)value;
                // Explicit cases cover only the members whose string differs from the member name
                // or whose label could be confused; the rest use the member name.
                switch (input)
                {
                    // This case is needed because ToString would give "NoSubType", which
                    // ConvertFrom does not accept, while "NoSubtype" is accepted.
                    case UiTypeEnum.NoSubType:
                        return "NoSubtype";

                    case UiTypeEnum.Building:
                        return "Building";

                    // ToString would give "BuildingPart", which has no ConvertFrom label, so the
                    // spaced form is returned explicitly.
                    case UiTypeEnum.BuildingPart:
                        return "Building Part";

                    case UiTypeEnum.ControlCabinet:
                        return "Control Cabinet";

                    case UiTypeEnum.Corridor:
                        return "Corridor";

                    case UiTypeEnum.Floor:
                        return "Floor";

                    case UiTypeEnum.Room:
                        return "Room";

                    case UiTypeEnum.Stairs:
                        return "Stairs";
                
                    case UiTypeEnum.Collection:
                        return "Collection";
                    
                    // The four security areas are written with spaces, "Security Area 1" to
                    // "Security Area 4", to match the ConvertFrom labels.
                    case UiTypeEnum.SecurityArea1:
                        return "Security Area 1";
                    
                    case UiTypeEnum.SecurityArea2:
                        return "Security Area 2";
                    
                    case UiTypeEnum.SecurityArea3:
                        return "Security Area 3";
                    
                    case UiTypeEnum.SecurityArea4:
                        return "Security Area 4";

                    // The fallback returns the member name, for example Kitchen gives "Kitchen". A
                    // value that is not a defined member gives its number as a string, which
                    // ConvertFrom does not recognise and turns into null.
                    default:
                        return input.ToString();
                }
            }

            // Reached only when value is null or not a UiTypeEnum; the value is formatted into the
            // message with the invariant culture.
            throw new TypedElementRoomSubTypeEnumConverterException(
                string.Format(
                    CultureInfo.InvariantCulture, "Unable to convert {0}, to string representation.", value));
        }
    }
}
