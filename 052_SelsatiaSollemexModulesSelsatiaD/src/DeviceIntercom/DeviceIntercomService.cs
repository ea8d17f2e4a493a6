/*
 * Sets one shared intercom password on a group of devices and records a project-level
 * trusted-intercom flag. SetPassword keeps only the devices whose package supports the intercom
 * feature and takes a pooled connection for each. It waits for readable-but-unconnected
 * connections to finish configuring, then generates one fresh password and sends it to every
 * device in turn. Each of these devices gets a result entry, and only when no entry reports an
 * error is the current project's TrustedIntercom flag set to true and saved. A TimeoutException
 * ends the run early, returning whatever results were gathered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Threading.Tasks;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.DeviceIntercom;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Package;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Logging;
using log4net;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceIntercom
{
    public class DeviceIntercomService : IDeviceIntercomService
    {
        /// <summary>
        /// Account name whose password is changed on every intercom-capable device.
        /// </summary>
        private const string IntercomUserName = "Intercom";
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(DeviceIntercomService));
        
        private readonly IStatefulConnectionPool statefulConnectionPool;
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IPackageService packageService;
        private readonly IFeatureService featureService;
        private readonly IDeviceErrorHelper gdsErrorLocalizer;

        public DeviceIntercomService(IStatefulConnectionPool statefulConnectionPool,
            ICurrentProjectProvider currentProjectProvider, IRepositoryFactory repositoryFactory,
            IPackageService packageService, IFeatureService featureService, IDeviceErrorHelper gdsErrorLocalizer)
        {
            this.statefulConnectionPool = statefulConnectionPool;
            this.currentProjectProvider = currentProjectProvider;
            this.repositoryFactory = repositoryFactory;
            this.packageService = packageService;
            this.featureService = featureService;
            this.gdsErrorLocalizer = gdsErrorLocalizer;
        }

        /// <summary>
        /// Devices lacking the intercom feature get no result entry. An empty input returns an
        /// empty result and leaves the project flag unchanged.
        /// </summary>
        public Task<IEnumerable<IDeviceOperationResult>> SetPassword(params IPhysicalDeviceModel[] trustyDevices)
        {
            return SetPasswordAndUpdateTrustedIntercom(trustyDevices);
        }

        /// <summary>
        /// The flag is compared first, so the repository update, save and log happen only on an
        /// actual change. Calling with the current value does nothing.
        /// </summary>
        public void SetTrustedIntercom(bool state)
        {
            using (IRepository repository = repositoryFactory.CreateRepository())
            {
                IProjectModel currentProject = currentProjectProvider.GetCurrentOpenedProject();
                if (state != currentProject.TrustedIntercom)
                {
                    currentProject.TrustedIntercom = state;
                    repository.Update(currentProject);
                    repository.SaveChanges();
                    Log.Info($"TrustedIntercom project flag was set to {state}");
                }
            }
        }
        
        /// <summary>
        /// A random Guid in its 36-character string form, converted to a SecureString by the
        /// ToSecureString extension.
        /// </summary>
        private static SecureString GenerateIntercomPassword()
        {
            return Guid.NewGuid().ToString().ToSecureString();
        }

        /// <summary>
        /// Only connections that are readable but not yet connected are awaited, and the rest are
        /// skipped. With none selected, Task.WhenAll completes at once.
        /// </summary>
        private static Task WaitForAllPotentiallyIntercomCanditates(IStatefulDeviceConnection[] deviceConnections)
        {
            return Task.WhenAll(deviceConnections
                .Where(connection => connection.IsReadable && !connection.IsConnected)
                .Select(connection => connection.WaitOnConfiguringDoneAsync()));
        }

        /// <summary>
        /// All returns true for an empty sequence. The caller reaches this only after adding one
        /// entry per capable device, so at least one entry exists.
        /// </summary>
        private static bool DeviceIntercomPasswordChangedOnAllDevices(IEnumerable<IDeviceOperationResult> deviceOperationResults)
        {
            return deviceOperationResults.All(result => !result.Error);
        }

        private async Task<IEnumerable<IDeviceOperationResult>> SetPasswordAndUpdateTrustedIntercom(
            params IPhysicalDeviceModel[] trustyDevices)
        {
            // Created outside the try block so results already collected survive a timeout and are
            // still returned.
            List<IDeviceOperationResult> results = new List<IDeviceOperationResult>();
            try
            {
                DeviceConnectionInfo[] intercomAvailableDevices =
                    (await GetPairedIntercomConnections(trustyDevices).ConfigureAwait(false)).ToArray();
                // With no capable devices nothing is awaited or changed, and the empty list is
                // returned.
                if (intercomAvailableDevices.Any())
                {
                    await WaitForAllPotentiallyIntercomCanditates(
                            intercomAvailableDevices.Select(connectionInfo => connectionInfo.Connection).ToArray())
                        .ConfigureAwait(false);

                    /*
                     * At this stage the password has to be set to same on all devices with intercom available.
                     * To replace the password, the old one is not in cause. The new one will be generated here.
                     * To achieve that let's generate new intercom password and then set it on all paired devices. Consider passy failures.
                     */
                    SecureString intercomPassword = GenerateIntercomPassword();
                    // The same password instance, generated once, is sent to every device so all
                    // of them end up sharing it. Devices are processed one after another, not in
                    // parallel.
                    foreach (DeviceConnectionInfo connectionInfo in intercomAvailableDevices)
                    {
                        // No old password is passed and no dialog is shown. A response is
                        // requested even on an unauthorized reply, so the failure branch can read
                        // its error.
                        IConnectionCommandResult<IGdsResponseForChangePassword> connectionCommandResult =
                            await connectionInfo.Connection
                                .ChangePassword(IntercomUserName, null, intercomPassword, showPasswordDialog: false,
                                    returnGdsResponseOnUnauthorized: true)
                                .ConfigureAwait(false);

                        // A null command result counts as a failure.
                        if (connectionCommandResult?.Success == true)
                        {
                            results.Add(new DeviceOperationResult<IGdsResponseForChangePassword>());
                        }
                        else
                        {
                            // The device error is localized using the device's package id. A null
                            // result or error is passed on as null.
                            IGdsResponseError response =
                                await gdsErrorLocalizer
                                    .GetLocalizedError(connectionCommandResult?.Result?.Error, connectionInfo.Device.PackageId)
                                    .ConfigureAwait(false);
                            // Failure entries carry the raw command result, the device and the
                            // localized error, while success entries carry none of these.
                            results.Add(new DeviceOperationResult<IGdsResponseForChangePassword>(
                                connectionCommandResult, connectionInfo.Device, response));
                        }
                    }

                    /*
                     * Now let's check if changed succeeded on all. If that's true, this is a trusted intercom situation.
                     */
                    if (DeviceIntercomPasswordChangedOnAllDevices(results))
                    {
                        // This path only ever sets the flag to true. A partial failure leaves the
                        // project flag as it was.
                        SetTrustedIntercom(true);
                    }
                }
            }
            catch (TimeoutException tex)
            {
                // A timeout from waiting on configuration or from a password change stops the
                // loop. Devices not yet reached get no result and the flag is not set.
                Log.Info("Failed to set intercom password because one device is not in an expected state", tex);
            }

            return results;
        }
        
        private async Task<IEnumerable<DeviceConnectionInfo>> GetPairedIntercomConnections(
            params IPhysicalDeviceModel[] trustyDevices)
        {
            IList<DeviceConnectionInfo> intercomDevices = new List<DeviceConnectionInfo>();
            // Availability is checked one device at a time, and input order is kept in the output.
            foreach (IPhysicalDeviceModel device in trustyDevices)
            {
                if (await CheckIntercomAvailability(device).ConfigureAwait(false))
                {
                    // The pooled connection is keyed by the device's DeviceId.
                    IStatefulDeviceConnection connection = statefulConnectionPool.GetConnection(device.DeviceId);
                    intercomDevices.Add(new DeviceConnectionInfo()
                    {
                        Device = device,
                        Connection = connection
                    });
                }
            }

            return intercomDevices;
        }
        
        private async Task<bool> CheckIntercomAvailability(IPhysicalDeviceModel device)
        {
            // A device whose package cannot be found counts as unavailable, and the feature
            // service is not called for it.
            IPackageDeviceModel package = packageService.GetDevice(device.PackageId);
            return package != null && await featureService
                .IsFeatureAvailable(package, FeatureEnum.DeviceIntercomIsSupported)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Pairs each device with its pooled connection so failure results can report the device
        /// and use its PackageId for error localization.
        /// </summary>
        private class DeviceConnectionInfo
        {
            public IDeviceInfo Device { get; set; }
            public IStatefulDeviceConnection Connection { get; set; }
        }
    }
}
