/*
 * Sends the currently opened project's NTP settings to a single device. It looks up the device's
 * connection in the pool by DeviceId, builds two key/value pairs and sends both in a single
 * SetDeviceConfig call. The pairs are "Ntp", holding the NtpActive flag, and "NtpServerAddress". A
 * ConnectionTimeoutException reaches the caller; any other exception, including one from the pool
 * lookup or the project provider, is caught and the method returns normally.
 */
using System;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Exceptions;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using System.Collections.Generic;
using System.Xml;

namespace Selsatia.Sollemex.Core.Device
{
    public class SaveTimeConfigurationOperation : ISaveTimeConfigurationOperation
    {
        private readonly IStatefulConnectionPool connectionPool;
        private readonly ICurrentProjectProvider projectProvider;

        public SaveTimeConfigurationOperation(IStatefulConnectionPool connectionPool, ICurrentProjectProvider projectProvider)
        {
            this.connectionPool = connectionPool;
            this.projectProvider = projectProvider;
        }

        public void SaveTimeConfiguration(IPhysicalDeviceModel deviceModel)
        {
            try
            {
                var connection = connectionPool.GetConnection(deviceModel.DeviceId);

                var deviceConfigs = new[]
                {
                    new KeyValuePair<string, string>("Ntp", XmlConvert.ToString(projectProvider.GetCurrentOpenedProject().NtpActive)),
                    new KeyValuePair<string, string>("NtpServerAddress", projectProvider.GetCurrentOpenedProject().NtpServerAddress)
                };

                connection.SetDeviceConfig(deviceConfigs);
            }
            catch (Exception e)
            {
                // Only timeouts are rethrown; every other failure is swallowed here.
                if (e is ConnectionTimeoutException)
                {
                    throw;
                }
            }
        }
    }
}
