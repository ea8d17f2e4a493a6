/*
 * Pairs an alarm component category with an integer restriction value; both are set once in the
 * constructor and have no public setter afterwards.
 */
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Model.Components
{
    public class AlarmComponentPoolCategoryItem : IAlarmComponentPoolCategoryItem
    {
        public AlarmComponentPoolCategoryItem(AlarmComponentCategory alarmComponentCategory, int restrictionValue)
        {
            AlarmComponentCategory = alarmComponentCategory;
            RestrictionValue = restrictionValue;
        }

        public AlarmComponentCategory AlarmComponentCategory { get; private set; }

        /// <summary>
        /// Holds whatever number the caller passes; the constructor does no range check, so zero or
        /// negative values are kept as given.
        /// </summary>
        public int RestrictionValue { get; private set; }
    }
}
