/*
 * Turns a timer type into a list of report value data sources for timer reports.
 */
using System.Collections.Generic;

using Selsatia.Sollemex.Core.Contracts.Reports;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.DataClasses;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces.Reports
{
   public interface ITimerTypeValuesService
   {
      IList<IReportValueDataSource> CreateValues(ITimerType timerType);
   }
}
