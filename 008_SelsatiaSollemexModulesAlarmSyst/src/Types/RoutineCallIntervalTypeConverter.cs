/*
 * Supplies the custom enum converter base with a fixed table that pairs each routine call interval
 * with a short string code.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types
{
    using System.Diagnostics.CodeAnalysis;
    using Universal.Converter;

    public class RoutineCallIntervalTypeConverter: CustomEnumTypeConverterBase<RoutineCallIntervalType>
    {
        /// <summary>
        /// Five intervals map to codes from "10minutes" to "3days", for example EveryFiveHours to
        /// "5hours". The property below returns this same static instance each time, so all callers
        /// share one dictionary.
        /// </summary>
        private static readonly System.Collections.Generic.Dictionary<RoutineCallIntervalType, string> RoutineCallIntervalList = new System.Collections.Generic.Dictionary<RoutineCallIntervalType, string> { { RoutineCallIntervalType.EveryTenMinutes, "10minutes" }, { RoutineCallIntervalType.EveryHour, "hour" }, { RoutineCallIntervalType.EveryFiveHours, "5hours" }, { RoutineCallIntervalType.Every24Hours, "24hours" }, { RoutineCallIntervalType.Every3Days, "3days" } };

        [SuppressMessage("StyleCopPlus.StyleCopPlusRules", "SP2102:CodeMustNotContainMultipleFieldDeclarationsPerLine", Justification = "Dictionary contains only one entry per contact type!")]
        protected override System.Collections.Generic.Dictionary<RoutineCallIntervalType, string> EnumValueDictionary => RoutineCallIntervalList;
    }
}
