/*
 * Adds monitoring control to the monitoring information. For a device and its data points,
 * monitoring can be started asynchronously, optionally ignoring initial values, and it can be
 * stopped. Current values can be fetched, and one data point can be read or written by URN. Both
 * start and set report success as a boolean task.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;

namespace Selsatia.Sollemex.Core.Contracts.DataPoints
{
   public interface IDataPointOnlineMonitoringService : IDataPointOnlineMonitoringInformation
   {
      Task<bool> StartMonitoringAsync(IPhysicalDeviceModel device, IEnumerable<IDataPointModel> dataPointModels, bool ignoreInitialValues = false);

      void StopMonitoring(IPhysicalDeviceModel device = null);

      void GetCurrentValues(IPhysicalDeviceModel device, IEnumerable<IDataPointModel> dataPointModels);

      Task<IConnectionCommandResult<IGdsResponseForGetValue>> GetSpecificDataPointValue(IPhysicalDeviceModel device, string dataPointUrn);

      Task<bool> SetDataPointValue(IPhysicalDeviceModel device, string dataPointUrn, string value);
   }
}
