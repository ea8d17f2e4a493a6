/*
 * Supplies the shared enum converter base with the text of each routine call interval. Never is
 * "never" and EveryHour is "hour", while longer intervals carry a leading count, such as "5hours"
 * or "3days". The static dictionary is shared by every instance.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Universal.Converter;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Provider.Types
{
    public class RoutineCallIntervalTypeConverter : CustomEnumTypeConverterBase<RoutineCallIntervalType>
    {
        protected override Dictionary<RoutineCallIntervalType, string> EnumValueDictionary => RoutineCallIntervalList;
        private static readonly Dictionary<RoutineCallIntervalType, string> RoutineCallIntervalList = new Dictionary<RoutineCallIntervalType, string>
        {
            {RoutineCallIntervalType.Never, "never"},
            {RoutineCallIntervalType.EveryHour, "hour"},
            {RoutineCallIntervalType.EveryFiveHours, "5hours"},
            {RoutineCallIntervalType.Every24Hours, "24hours"},
            {RoutineCallIntervalType.Every3Days, "3days"}
        };
    }
}
