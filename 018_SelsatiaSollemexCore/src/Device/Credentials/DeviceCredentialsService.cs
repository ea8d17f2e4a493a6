/*
 * Resolves device credentials by asking registered providers from the highest Version down and
 * taking the first one that accepts the text. CreateCredentials parses the device's stored
 * content, IsCredentialsValid maps the first accepted result to success or a localized error
 * naming the device, and GetDeviceTypeIds gathers type ids from providers able to report them. In
 * SyriTro projects a fixed list of provider types is filtered out before the walk.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Device.Credentials;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Resources;
using log4net;
using Selsatia.Sollemex.Universal.Logging;

namespace Selsatia.Sollemex.Core.Device.Credentials
{
    internal class DeviceCredentialsService : IDeviceCredentialsService
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(DeviceCredentialsService));

        /// <summary>
        /// Provider types skipped for SyriTro projects, so empty credentials there do not fall
        /// back to the default password.
        /// </summary>
        private static readonly System.Type[] SyriTroUnusedProvider = new []
                                                                          {
                                                                              typeof(
                                                                                  DeviceCredentialsEmptyProvider)
                                                                          };


        /// <summary>
        /// The descending order is deferred LINQ, so each walk over it enumerates and sorts the
        /// injected providers again.
        /// </summary>
        private readonly IOrderedEnumerable<IDeviceCredentialsProvider> deviceCredentialsProvider;
        private readonly ICurrentProjectProvider currentProjectProvider;

        public DeviceCredentialsService(
            IEnumerable<IDeviceCredentialsProvider> deviceCredentialsProvider,
            ICurrentProjectProvider currentProjectProvider)
        {
            this.currentProjectProvider = currentProjectProvider;
            // With both shown providers, empty text first fails the version-2 syntax check and is
            // then accepted by the version-1 empty provider with its default password.
            this.deviceCredentialsProvider =
                deviceCredentialsProvider.OrderByDescending(provider => provider.Version);
        }

        public IDeviceCredentials CreateCredentials(IPhysicalDeviceModel device)
        {
            // The first accepting provider wins; null means none accepted, so callers must handle
            // it.
            foreach (var provider in GetProvider())
            {
                if (provider.TryGetCredentials(device, out var deviceCredentials))
                {
                    return deviceCredentials;
                }
            }

            Log.Debug("Failed to parse device credentials.");
            return null;
        }

        public bool IsCredentialsValid(
            IPhysicalDeviceModel device,
            string credentials,
            out string errorMessage)
        {
            foreach (var provider in GetProvider())
            {
                // A declining provider keeps the loop going; only an accepting one decides the
                // outcome.
                if (provider.TryValidateCredentials(device, credentials, out var result))
                {
                    // A result that no case names leaves the switch and moves on to the next
                    // provider.
                    switch (result)
                    {
                        case DeviceCredentialsResult.Success:
                            errorMessage = null;
                            return true;
                        case DeviceCredentialsResult.Invalid:
                            errorMessage = string.Format(
                                Resources.Resources.DeviceCredentialsIsNotValid,
                                device.EntityName);
                            return false;
                        case DeviceCredentialsResult.WrongDevice:
                            errorMessage = string.Format(
                                Resources.Resources.DeviceCredentialsForWrongDevice,
                                device.EntityName);
                            return false;
                    }
                }
            }

            // Reached when no provider can parse the text, including empty text in a SyriTro
            // project.
            errorMessage = string.Format(Resources.Resources.DeviceCredentialsUnknown,
                device.EntityName);
            return false;
        }

        public IEnumerable<int> GetDeviceTypeIds(IPhysicalDeviceModel device)
        {
            // Filters the full ordered list rather than going through GetProvider, so ids come in
            // descending Version order and the sequence is produced lazily, one id per provider
            // that reports one.
            foreach (var provider in
                this.deviceCredentialsProvider.OfType<IDeviceCredentialsMacPasswordAndTypeProvider>())
            {
                if (provider.TryGetDeviceTypeId(device, out var deviceTypeId))
                {
                    yield return deviceTypeId;
                }
            }
        }

        private IOrderedEnumerable<IDeviceCredentialsProvider> GetProvider()
        {
            // A missing project counts as not SyriTro.
            if (this.currentProjectProvider.GetCurrentOpenedProject()?.SyriTro ?? false)
            {
                // Where returns a plain sequence, so the filtered providers are ordered by Version
                // again to give the IOrderedEnumerable this method returns.
                return this.deviceCredentialsProvider
                           .Where(provider =>
                                      !SyriTroUnusedProvider.Contains(provider.GetType()))
                           .OrderByDescending(provider => provider.Version);
            }

            // Non-SyriTro projects use every provider in the order set up in the constructor.
            return this.deviceCredentialsProvider;
        }
    }
}
