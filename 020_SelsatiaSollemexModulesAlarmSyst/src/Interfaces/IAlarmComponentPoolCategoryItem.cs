/*
 * Pairs an alarm component category with an integer restriction value for that category; both are
 * read-only through this interface.
 */
using Selsatia.Sollemex.Modules.AlarmSystem.Model.Components;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    /// <summary>
    /// Alarm component types
    /// </summary>
    public interface IAlarmComponentPoolCategoryItem
    {
        AlarmComponentCategory AlarmComponentCategory { get; }

        int RestrictionValue { get; }
    }
}
