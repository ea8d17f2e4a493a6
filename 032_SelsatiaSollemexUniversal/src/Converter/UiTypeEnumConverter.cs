/*
 * Converts between UiTypeEnum and two outside representations: TypedElementSubTypeEnum values and
 * display strings such as "Control Cabinet". One static table, keyed by the outside type, drives
 * conversion in both directions. Reading looks the value up under its runtime type, and a string
 * that misses the exact lookup gets a second pass against the keys with surrounding whitespace
 * trimmed. Writing searches the destination type's table for a key whose mapped value equals the
 * enum. In either direction, a value the table cannot resolve is passed to the
 * DefaultEnumTypeConverter base.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Universal.Converter
{
    /// <summary>
    /// Table lookups come first, and the generic enum converter handles whatever the table leaves
    /// unresolved.
    /// </summary>
    public class UiTypeEnumConverter : DefaultEnumTypeConverter<UiTypeEnum>
    {
        #region Private fields

        /// <summary>
        /// The outer key is the runtime type of the value being read, or the requested destination
        /// type when writing. The inner dictionary maps values of that type to UiTypeEnum. Several
        /// string keys share one target, for example "NoSubType", "NoSubtype" and the empty string
        /// all map to NoSubType, and "Repeater" and "RepeaterWireless" both map to
        /// RepeaterWireless. Because of this, the reverse mapping is not one-to-one.
        /// </summary>
        private static readonly IDictionary<Type, IDictionary<object, UiTypeEnum>>
            SupportedTypes = new Dictionary<Type, IDictionary<object, UiTypeEnum>>
            {
                {
                    typeof(TypedElementSubTypeEnum),
                    new Dictionary<object, UiTypeEnum>
                    {
                        { TypedElementSubTypeEnum.NoSubType, UiTypeEnum.NoSubType },
                        { TypedElementSubTypeEnum.Building, UiTypeEnum.Building },
                        { TypedElementSubTypeEnum.BuildingPart, UiTypeEnum.BuildingPart },
                        { TypedElementSubTypeEnum.Floor, UiTypeEnum.Floor },
                        { TypedElementSubTypeEnum.Stairs, UiTypeEnum.Stairs },
                        { TypedElementSubTypeEnum.Corridor, UiTypeEnum.Corridor },
                        { TypedElementSubTypeEnum.ControlCabinet, UiTypeEnum.ControlCabinet },
                        { TypedElementSubTypeEnum.Collection, UiTypeEnum.Collection }
                    }
                },
                {
                    typeof(String),
                    new Dictionary<object, UiTypeEnum>
                    {
                        // SubTypes of Typed Elements
                        //
                        // NoSubType, NoSubtype, empty
                        { "NoSubType", UiTypeEnum.NoSubType },
                        { "NoSubtype", UiTypeEnum.NoSubType },
                        { string.Empty, UiTypeEnum.NoSubType },

                        // Building, Building Part, Floor, Stairs, Corridor, Control Cabinet, Collection
                        { "Building", UiTypeEnum.Building },
                        { "Building Part", UiTypeEnum.BuildingPart },
                        { "Floor", UiTypeEnum.Floor },
                        { "Stairs", UiTypeEnum.Stairs },
                        { "Corridor", UiTypeEnum.Corridor },
                        { "Control Cabinet", UiTypeEnum.ControlCabinet },
                        { "Collection", UiTypeEnum.Collection },


                        // Security areas
                        //
                        // Main security area, Security Area 1
                        { "Main security area", UiTypeEnum.MainSecurityArea },
                        { "Security Area 1", UiTypeEnum.MainSecurityArea },

                        // Security Area 2
                        { "Security Area 2", UiTypeEnum.SecurityArea2 },

                        // Security Area 3
                        { "Security Area 3", UiTypeEnum.SecurityArea3 },

                        // Security Area 4
                        { "Security Area 4", UiTypeEnum.SecurityArea4 },

                        // Typical rooms in a building
                        { "Room", UiTypeEnum.Room },
                        { "Kitchen", UiTypeEnum.Kitchen },
                        { "DiningRoom", UiTypeEnum.DiningRoom },
                        { "LivingRoom", UiTypeEnum.LivingRoom },
                        { "Bedroom", UiTypeEnum.Bedroom },
                        { "Nursery", UiTypeEnum.Nursery },
                        { "Workroom", UiTypeEnum.Workroom },
                        { "VisitorsToilet", UiTypeEnum.VisitorsToilet },
                        { "Bathroom", UiTypeEnum.Bathroom },
                        { "ExerciseRoom", UiTypeEnum.ExerciseRoom },
                        { "Office", UiTypeEnum.Office },
                        { "ConferenceRoom", UiTypeEnum.ConferenceRoom },
                        { "BreakRoom", UiTypeEnum.BreakRoom },
                        { "CoffeeKitchen", UiTypeEnum.CoffeeKitchen },
                        { "Reception", UiTypeEnum.Reception },
                        { "Canteen", UiTypeEnum.Canteen },
                        { "StoreRoom", UiTypeEnum.StoreRoom },

                        // SubTypes Devices
                        //
                        // Wireless
                        { "DoorWindowContactWireless", UiTypeEnum.DoorWindowContactWireless },
                        { "SirenOutdoorWireless", UiTypeEnum.SirenOutdoorWireless },
                        { "KeypadWireless", UiTypeEnum.KeypadWireless },
                        { "SirenIndoorWireless", UiTypeEnum.SirenIndoorWireless },
                        { "MotionDetectorWireless", UiTypeEnum.MotionDetectorWireless },
                        { "MotionDetectorCamWireless", UiTypeEnum.MotionDetectorCamWireless },
                        { "GlassBreakDetectorWireless", UiTypeEnum.GlassBreakDetectorWireless },
                        { "SmokeDetectorWireless", UiTypeEnum.SmokeDetectorWireless },
                        { "TechnicalContactWireless", UiTypeEnum.TechnicalContactWireless },
                        { "DoorLockWireless", UiTypeEnum.DoorLockWireless },

                        // Keyfob, ControlUnit, SirenOutdoor, RepeaterWireless, Keypad, SirenIndoor, IOModule
                        { "Keyfob", UiTypeEnum.Keyfob },
                        { "ControlUnit", UiTypeEnum.ControlUnit },
                        { "SirenOutdoor", UiTypeEnum.SirenOutdoor },
                        { "RepeaterWireless", UiTypeEnum.RepeaterWireless },
                        { "Repeater", UiTypeEnum.RepeaterWireless },
                        { "Keypad", UiTypeEnum.Keypad },
                        { "SirenIndoor", UiTypeEnum.SirenIndoor },
                        { "IOModule", UiTypeEnum.IOModule },
                        { "IOModuleWireless", UiTypeEnum.IOModuleWireless },

                        // Sensors: DoorWindowContact, GlassBreakDetector, MotionDetector, MotionDetectorCam, TechnicalContact
                        { "DoorWindowContact", UiTypeEnum.DoorWindowContact },
                        { "GlassBreakDetector", UiTypeEnum.GlassBreakDetector },
                        { "MotionDetector", UiTypeEnum.MotionDetector },
                        { "MotionDetectorCam", UiTypeEnum.MotionDetectorCam },
                        { "TechnicalContact", UiTypeEnum.TechnicalContact },
                        { "DcsLine", UiTypeEnum.DcsLine }
                    }
                }
            };

        #endregion

        #region Public methods

        /// <summary>
        /// Only TypedElementSubTypeEnum and string report true, even though ConvertFrom also tries
        /// the base converter.
        /// </summary>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return SupportedTypes.ContainsKey(sourceType);
        }

        /// <summary>
        /// The null check keeps Dictionary.ContainsKey from throwing ArgumentNullException when
        /// destinationType is null.
        /// </summary>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(UiTypeEnum) ||
                   (destinationType != null && SupportedTypes.ContainsKey(destinationType));
        }

        /// <summary>
        /// The result stays null until a table lookup or the base fallback fills it, and it is
        /// returned boxed.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            UiTypeEnum? result = null;

            // A null value leaves type null, which skips the table and goes straight to the base
            // fallback.
            Type type = value?.GetType();

            if (type != null && SupportedTypes.ContainsKey(type))
            {
                // The exact lookup uses each key's own Equals, so strings match ordinally and
                // case-sensitively. "Building Part" matches, but "building part" does not.
                if (SupportedTypes.ContainsKey(type) && SupportedTypes[type].ContainsKey(value))
                {
                    result = SupportedTypes[type][value];
                }
                else if (type == typeof(String))
                {
                    // Only the stored keys are trimmed here. The incoming string is compared as
                    // given, with the same case-sensitive Equals.
                    if (SupportedTypes[typeof(String)].Any(kvp => kvp.Key.ToString().Trim().Equals(value)))
                    {
                        result = SupportedTypes[typeof(String)].First(kvp => kvp.Key.ToString().Trim().Equals(value)).Value;
                    }
                }
            }

            // This also runs for values of unsupported types. The "as UiTypeEnum?" cast turns any
            // base result that is not a UiTypeEnum into null.
            if (result == null)
            {
                // might be correct, fallback to enum value
                result = base.ConvertFrom(context, culture, value) as UiTypeEnum?;
            }

            return result;
        }

        /// <summary>
        /// When destinationType is in the table, the result is the key mapped to the given enum
        /// value. Otherwise, or when no key maps to it, the base converter decides.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value,
            Type destinationType)
        {
            object result = null;

            // For example, UiTypeEnum.Floor written to TypedElementSubTypeEnum gives
            // TypedElementSubTypeEnum.Floor, and written to string gives "Floor".
            if (SupportedTypes.ContainsKey(destinationType))
            {
                // The comparison calls Equals on the stored UiTypeEnum values, so a boxed int with
                // the same number does not match.
                var data = SupportedTypes.ContainsKey(destinationType) &&
                                  SupportedTypes[destinationType].Values.Any(destValue => destValue.Equals(value));

                if (data)
                {
                    // For enums reachable through several keys, such as MainSecurityArea from
                    // "Main security area" and "Security Area 1", the key returned is whichever
                    // pair the dictionary enumerates first.
                    result = SupportedTypes[destinationType].First(supTyp => supTyp.Value.Equals(value)).Key;
                }
            }

            // Enum values with no entry for the destination type fall through to the base
            // converter, for example Kitchen written to TypedElementSubTypeEnum.
            return result ?? base.ConvertTo(context, culture, value, destinationType);
        }

        #endregion
    }
}
