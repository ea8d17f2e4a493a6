/*
 * Builds report value data sources for a scene setting from that scene's data points, with the
 * full list of data point models also passed in.
 */
using System.Collections.Generic;

using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Reports;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces.Reports
{
   public interface ISceneDatapointValuesService
   {
      IList<IReportValueDataSource> CreateValues(IList<IDataPointModel> allDatapoints, IList<ISceneDataPoint> sceneDataPoints, ISceneSetting sceneSetting);
   }
}
