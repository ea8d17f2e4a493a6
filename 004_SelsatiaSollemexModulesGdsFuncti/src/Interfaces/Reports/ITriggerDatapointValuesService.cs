/*
 * Builds report value data sources for trigger data points, each a data point reference with a
 * value, alongside the full list of data point models.
 */
using System.Collections.Generic;

using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Reports;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces.Reports
{
   public interface ITriggerDatapointValuesService
   {
      IList<IReportValueDataSource> CreateValues(IList<IDataPointModel> allDatapoints,
         IList<IDataPointReferenceWithValue> triggerDataPoints);
   }
}
