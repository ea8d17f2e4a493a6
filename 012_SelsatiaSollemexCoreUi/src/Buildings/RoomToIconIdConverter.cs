/*
 * Maps room UI types and element subtypes to numeric icon ids using two fixed tables. A subtype
 * listed in its own table takes that id. Otherwise its enum member name is parsed as a UiTypeEnum
 * and looked up in the UI-type table, so a subtype whose name matches a UI type shares that icon.
 * Anything not found gives null, and the string variants then return null rather than text.
 */
namespace Selsatia.Sollemex.Core.Ui.Buildings
{
    using System;
    using System.Collections.Generic;
    using Selsatia.Sollemex.Core.Contracts.Buildings;
    using Selsatia.Sollemex.Universal.Converter;
    using Selsatia.Sollemex.Universal.Types;

    public class RoomToIconIdConverter : IRoomToIconIdConverter
    {
        /// <summary>
        /// Icon ids keyed by UI type. A type missing here makes both Convert(UiTypeEnum) and the
        /// subtype fallback return null.
        /// </summary>
        private readonly Dictionary<UiTypeEnum, int> iconDictionary = new Dictionary<UiTypeEnum, int>
        {
            { UiTypeEnum.Undefined, 63 },
            { UiTypeEnum.Balcony, 133 },
            { UiTypeEnum.UiRoomTypeFloorBasement, 55 },
            { UiTypeEnum.Bathroom, 42 },
            { UiTypeEnum.Bedroom, 18 },
            { UiTypeEnum.Corridor, 139 },
            { UiTypeEnum.Kitchen, 134 },
            { UiTypeEnum.Workroom, 17 },
            { UiTypeEnum.DiningRoom, 16 },
            { UiTypeEnum.UiRoomTypeFloorGround, 24 },
            { UiTypeEnum.LivingRoom, 30 },
            { UiTypeEnum.UiRoomTypeFloor, 19 },
            { UiTypeEnum.ServiceRoom, 33 },
            { UiTypeEnum.Stairs, 50 },
            { UiTypeEnum.Nursery, 23 },
            { UiTypeEnum.GarageRoom, 32 },
            { UiTypeEnum.ExerciseRoom, 29 },
            { UiTypeEnum.Garden, 60 },
            { UiTypeEnum.Terrace, 140 },
            { UiTypeEnum.Garage, 141 },
            { UiTypeEnum.Car, 142 },
            { UiTypeEnum.SwimmingPool, 143 },
            { UiTypeEnum.FreeSpace, 114 },
            { UiTypeEnum.Load, 237 },
            { UiTypeEnum.Consumption, 238 },
            { UiTypeEnum.Charging, 239 },
            { UiTypeEnum.Feedin, 240 },
        };

        /// <summary>
        /// This table is checked before the name-based fallback. An entry here therefore overrides
        /// any icon the same-named UI type would give.
        /// </summary>
        private readonly Dictionary<TypedElementSubTypeEnum, int> subTypeIconDictionary = new Dictionary<TypedElementSubTypeEnum, int>
        {
            { TypedElementSubTypeEnum.UserSpacesSystemFunctions, 131 },
            { TypedElementSubTypeEnum.User, 1 },
            { TypedElementSubTypeEnum.PasswordProtection, 11 },
            { TypedElementSubTypeEnum.Cos, 7 },
            { TypedElementSubTypeEnum.SelsatiaSecurityProfile, 108 },
            { TypedElementSubTypeEnum.Area, 96 },
            { TypedElementSubTypeEnum.Background, 254 },
            { TypedElementSubTypeEnum.Favorites, 94 },
            { TypedElementSubTypeEnum.Floor, 74 },
            { TypedElementSubTypeEnum.Definitions, 75 },
            { TypedElementSubTypeEnum.RoomFunctions, 204 },
            { TypedElementSubTypeEnum.UiOptions, 86 },
            { TypedElementSubTypeEnum.Scenes, 73 },
            { TypedElementSubTypeEnum.Weather, 155 },
            { TypedElementSubTypeEnum.Building, 63 },
            { TypedElementSubTypeEnum.RoomsCollection, 133 },
            { TypedElementSubTypeEnum.Floors, 42 },
            { TypedElementSubTypeEnum.Communication, 18 },
            { TypedElementSubTypeEnum.Room, 139 },
            { TypedElementSubTypeEnum.Media, 134 },
        };

        /// <summary>
        /// Lookup order: own table first, then conversion by name, then null. For example, Room is
        /// in this table, so it returns 139 without consulting the UI-type table.
        /// </summary>
        public int? Convert(TypedElementSubTypeEnum type)
        {
            if (this.subTypeIconDictionary.ContainsKey(type))
            {
                return this.subTypeIconDictionary[type];
            }

            // Enum.GetName gives the subtype's member name, which the converter turns into a UI
            // type. The result is used only if it actually is a UiTypeEnum; any other outcome,
            // including null, falls through to null.
            if (new UiTypeEnumConverter().ConvertFrom(Enum.GetName(typeof(TypedElementSubTypeEnum), type)) is UiTypeEnum uiType)
            {
                return this.Convert(uiType);
            }

            return null;
        }

        public int? Convert(UiTypeEnum type)
        {
            // A UI type absent from the table returns null instead of throwing.
            if (this.iconDictionary.ContainsKey(type))
            {
                return this.iconDictionary[type];
            }

            return null;
        }

        public string ConvertToString(UiTypeEnum type)
        {
            // A found id becomes its decimal text, for example Bedroom gives 18 and then "18". A
            // missing id stays null.
            return this.Convert(type)?.ToString();
        }

        public string ConvertToString(TypedElementSubTypeEnum type)
        {
            return this.Convert(type)?.ToString();
        }
    }
}
