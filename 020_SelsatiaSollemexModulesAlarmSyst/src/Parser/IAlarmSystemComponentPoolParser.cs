/*
 * Exposes the parsed alarm component pool as two sequences: category items and type items.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Parser
{
    public interface IAlarmSystemComponentPoolParser
    {
        IEnumerable<IAlarmComponentPoolCategoryItem> ComponentCategoryItems { get; }
        IEnumerable<IAlarmComponentPoolTypeItem> ComponentTypeItems { get; }
    }
}
