/*
 * Marks every given device as having established communication and updates only those whose state
 * changes; no SaveChanges is called here.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Commissioning
{
    public class DevicePostCommissioningOperation :IPostCommissioningOperation
    {
        public void Perform(IRepository repository, IEnumerable<IPhysicalDeviceModel> devices)
        {
            foreach (var device in devices)
            {
                if (device.CommissioningState != CommissioningStateType.CommunicationEstablished)
                {
                    // Devices already in that state cause no repository update.
                    device.CommissioningState = CommissioningStateType.CommunicationEstablished;
                    repository.Update(device);
                }
            }
        }
    }
}
