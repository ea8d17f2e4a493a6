/*
 * Maps typed-element subtypes to icon numbers for project templates. Subtypes missing from the
 * table fall back to a fixed typed-element icon, and functions always get one fixed function icon.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Template
{
    internal static class ProjectTemplateIconFallback
    {
        /// <summary>
        /// Returns 286 for every function, with no lookup.
        /// </summary>
        public static int FunctionIcon => FunctionsFallback;

        /// <summary>
        /// An unmapped subtype returns 63. Datetime, Date and Undefined are also mapped to 63, so a
        /// result of 63 does not show whether the subtype was in the table.
        /// </summary>
        public static int FindIcon(TypedElementSubTypeEnum subType)
        {
            return !TypeElementIcons.ContainsKey(subType) ? TypedElementFallback : TypeElementIcons[subType];
        }

        /// <summary>
        /// Returned by FindIcon for any subtype that has no entry in TypeElementIcons.
        /// </summary>
        private const int TypedElementFallback = 63;
        private const int FunctionsFallback = 286;

        /// <summary>
        /// Built once when the class is first used. ToDictionary throws on a repeated key, so
        /// listing a subtype twice would make the type initializer fail and every member of this
        /// class throw a TypeInitializationException. Each subtype must therefore appear at most
        /// once.
        /// </summary>
        private static readonly IDictionary<TypedElementSubTypeEnum, int> TypeElementIcons = new[]
        {
            new {Type = TypedElementSubTypeEnum.Datetime, Icon = 63},
            new {Type = TypedElementSubTypeEnum.Time, Icon = 133},
            new {Type = TypedElementSubTypeEnum.Timeslot, Icon = 86},
            new {Type = TypedElementSubTypeEnum.Date, Icon = 63},
            new {Type = TypedElementSubTypeEnum.TemperatureC, Icon = 134},
            new {Type = TypedElementSubTypeEnum.TemperatureK, Icon = 134},
            new {Type = TypedElementSubTypeEnum.SensorScene, Icon = 18},
            new {Type = TypedElementSubTypeEnum.Scene, Icon = 7},
            new {Type = TypedElementSubTypeEnum.Percent, Icon = 387},
            new {Type = TypedElementSubTypeEnum.ControlDimming, Icon = 55},
            new {Type = TypedElementSubTypeEnum.Flag, Icon = 98},
            new {Type = TypedElementSubTypeEnum.Counter, Icon = 1},
            new {Type = TypedElementSubTypeEnum.IntegerSigned2Bytes, Icon = 155},
            new {Type = TypedElementSubTypeEnum.IntegerSigned1Byte, Icon = 204},
            new {Type = TypedElementSubTypeEnum.Error, Icon = 101},
            new {Type = TypedElementSubTypeEnum.ErrorWarning, Icon = 102},
            new {Type = TypedElementSubTypeEnum.Undefined, Icon = 63},
            new {Type = TypedElementSubTypeEnum.Enable, Icon = 139},
            new {Type = TypedElementSubTypeEnum.StatusValue, Icon = 74},
            new {Type = TypedElementSubTypeEnum.StatusAction, Icon = 277},
            new {Type = TypedElementSubTypeEnum.StatusBoolean, Icon = 284},
            new {Type = TypedElementSubTypeEnum.Display, Icon = 122},
            new {Type = TypedElementSubTypeEnum.ControlUpDown, Icon = 42},
            new {Type = TypedElementSubTypeEnum.Screen, Icon = 434},
            new {Type = TypedElementSubTypeEnum.Currency, Icon = 94},
            new {Type = TypedElementSubTypeEnum.Language, Icon = 107}
        }.ToDictionary(entry => entry.Type, entry => entry.Icon);
    }
}
