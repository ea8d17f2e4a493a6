/*
 * Produces a list of DeviceTimersReportDataSource entries for one physical device, using the
 * functional channel service and the full list of data point models.
 */
using System.Collections.Generic;

using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Reports;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces.Reports
{
   public interface ITimerChannelValueService
   {
      /// <summary>
      /// Position is a read-only integer; the scene counterpart of this service has no such member.
      /// </summary>
      int Position { get; }

      IList<DeviceTimersReportDataSource> CreateValues(IFunctionalChannelService channelService,
         IList<IDataPointModel> allDatapoints, IPhysicalDeviceModel device);
   }
}
