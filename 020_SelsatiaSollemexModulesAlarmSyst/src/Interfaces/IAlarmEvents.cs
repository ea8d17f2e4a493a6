/*
 * Turns AlarmEvent values into event view models tied to a parent host. Because of params, callers
 * may pass any number of values, including none.
 */
using System.Collections.Generic;

using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    public interface IAlarmEvents
    {
        IEnumerable<IAlarmEventViewModel> Create(IAlarmEventHostModel parent, params AlarmEvent[] strings);
    }
}
