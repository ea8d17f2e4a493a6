/*
 * Applies a new IP configuration to a device: records it on the model with a UTC timestamp, sends
 * the settings as a property bag over the device's pooled connection, and saves the model only
 * when the device reports success. The returned result wraps the device response and the model
 * whether or not the call succeeded.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;

namespace Selsatia.Sollemex.Core.Device
{
    public class SaveIpOperation : ISaveIpOperation
    {
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IStatefulConnectionPool statefulConnectionPool;

        public SaveIpOperation(IRepositoryFactory repositoryFactory, IStatefulConnectionPool connectionPool)
        {
            this.repositoryFactory = repositoryFactory;
            this.statefulConnectionPool = connectionPool;
        }

        public async Task<IDeviceOperationResult> SaveIpConfiguration(IPhysicalDeviceModel deviceModel, IIpConfiguration ipconfiguration)
        {
            // The model changes before sending, so after a failed call the in-memory model still
            // holds the new settings, unsaved.
            deviceModel.IpConfigWasSet = true;
            deviceModel.IpConfiguration = ipconfiguration;
            deviceModel.IpConfigurationLastChanged = System.DateTime.UtcNow;
            var connection = this.statefulConnectionPool.GetConnection(deviceModel.DeviceId);
            // XmlConvert writes the flag as lowercase true or false.
            IDictionary<string, string> propertyBag = new Dictionary<string, string> { { "Dhcp", System.Xml.XmlConvert.ToString(ipconfiguration.Dhcp) } };
            // With DHCP only the flag is sent; a static setup adds address, mask, gateway and two
            // name servers, the primary DNS under NameServer.
            if (!ipconfiguration.Dhcp)
            {
                propertyBag.Add("IpAddress", ipconfiguration.IpAddress);
                propertyBag.Add("SubnetMask", ipconfiguration.SubnetMask);
                propertyBag.Add("DefaultGateway", ipconfiguration.DefaultGateway);
                propertyBag.Add("NameServer", ipconfiguration.PrimaryDns);
                propertyBag.Add("NameServer2", ipconfiguration.SecondaryDns);
            }

            var response = await connection.FireSetDeviceConfigAndKillConnection(propertyBag.ToArray());
            if (response.Success)
            {
                // A repository is created just for this save and disposed right after it.
                using (var repository = this.repositoryFactory.CreateRepository())
                {
                    repository.Update(deviceModel);
                    repository.SaveChanges();
                }
            }

            return new DeviceOperationResult<IGdsResponseForSetDeviceConfiguration>(response, deviceModel);
        }
    }
}
