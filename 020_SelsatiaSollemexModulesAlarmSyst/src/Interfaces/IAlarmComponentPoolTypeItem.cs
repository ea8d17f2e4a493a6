using System.Collections.Generic;

using Selsatia.Sollemex.Modules.AlarmSystem.Model.Components;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    /// <summary>
    /// Restritions holds at most one value per category, since it is keyed by category.
    /// </summary>
    public interface IAlarmComponentPoolTypeItem
    {
        /// <summary>
        /// Full list of componentTypeUrns
        /// </summary>
        IList<string> ComponentTypeUrns { get; }

        /// <summary>
        /// Restrictions of pool under component category
        /// </summary>
        IDictionary<AlarmComponentCategory, int> Restritions { get; }
    }
}
