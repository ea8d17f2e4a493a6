/*
 * Serves the sidebar of the single physical device given as model. It lists that device's
 * visualization sub-devices and every other physical device. It changes the visualization master
 * inside a short-lived repository, saving and then reporting the outcome. It reads firmware from
 * device discovery, unpairs the device, and opens an alarm fragment when the device tags call for
 * it. DisconnectFromDevice and CanDisconnectFromDevice share the isDisconnectingDevice flag, so a
 * second unpair cannot be offered while one is running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.Visualization.Contracts.Models;
using Selsatia.Sollemex.Modules.Visualization.Contracts.Service;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Infrastructure;

namespace Selsatia.Sollemex.Core.Device
{
    public class DeviceSideBarService : IDeviceSideBarService
    {
        private readonly IDevicePairOperation devicePairOperation;
        private readonly INavigationRequestPerformer navigationRequestPerformer;
        private readonly IDeviceResolver deviceResolver;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IBuildingAndDevicesViewConfiguration viewConfiguration;
        private readonly IDevicesCollectionProvider allDevicesCollectionProvider;
        private readonly IEnumerable<string> deviceTags;
        private readonly IViewController viewController;
        private readonly IVisualizationDeviceService visualizationDeviceService;
        private readonly IAsyncResultNotifier asyncResultNotifier;
        private readonly IPhysicalDeviceModel model;
        /// <summary>
        /// True only while DisconnectFromDevice awaits the unpair; during that time
        /// CanDisconnectFromDevice returns false.
        /// </summary>
        private bool isDisconnectingDevice;

        public DeviceSideBarService(
            IPhysicalDeviceModel model,
            IDevicesCollectionProvider allDevicesCollectionProvider,
            IDevicePairOperation devicePairOperation,
            INavigationRequestPerformer navigationRequestPerformer,
            IDeviceResolver deviceResolver,
            IRepositoryFactory repositoryFactory,
            IBuildingAndDevicesViewConfiguration viewConfiguration,
            IEnumerable<string> deviceTags,
            IViewController viewController,
            IVisualizationDeviceService visualizationDeviceService,
            IAsyncResultNotifier asyncResultNotifier)
        {
            this.model = model;
            this.allDevicesCollectionProvider = allDevicesCollectionProvider;
            this.devicePairOperation = devicePairOperation;
            this.navigationRequestPerformer = navigationRequestPerformer;
            this.deviceResolver = deviceResolver;
            this.repositoryFactory = repositoryFactory;
            this.viewConfiguration = viewConfiguration;
            this.deviceTags = deviceTags;
            this.viewController = viewController;
            this.visualizationDeviceService = visualizationDeviceService;
            this.asyncResultNotifier = asyncResultNotifier;
        }

        public IEnumerable<ISubDeviceModel> GetVisuSubDevices(IPhysicalDeviceModel physicalDevice)
        {
            // Keeps only sub-devices whose application types include Visu.
            return allDevicesCollectionProvider.GetSubDevicesBy<ISubDeviceModel>(physicalDevice,
                subDevice => subDevice.ApplicationTypes.Contains(ApplicationType.Visu), null);
        }

        public void ValidateAndUpdateVisuMaster(bool value)
        {
            // A new repository is opened for each call and disposed at the end, even if the update
            // throws.
            using (IRepository repository = repositoryFactory.CreateRepository())
            {
                IUpdateVisualizationMasterResult result =
                    visualizationDeviceService.UpdateVisuDevicesList(repository, model, value);
                // Changes are saved unless the update reports Warning or Cancelled. Either master
                // name may be null in the change-log entry.
                if (result.Result != InfoMessageEventLevel.Warning
                    && result.Result != InfoMessageEventLevel.Cancelled
                    && repository != null)
                {
                    // OldMaster or NewMaster is null when no device was or is host.
                    repository.SaveChanges("ChangeLogChangedVisuMaster",
                        new LocalizationElement(result.OldMaster?.EntityName, false),
                        new LocalizationElement(result.NewMaster?.EntityName, false));
                }
                // Runs for every result, including Warning and Cancelled, so the user always sees
                // the outcome message.
                asyncResultNotifier.Notify(result.Message, result.Result);
            }
        }

        public IEnumerable<IPhysicalDeviceModel> AllOtherDevices()
        {
            // Filters out the sidebar's own device by Id. The filter is deferred, so it runs
            // against the provider's list at enumeration time.
            return allDevicesCollectionProvider
                .GetAllPhysicalDevices()
                .Where(d => !d.Id.Equals(model.Id));
        }

        public Version GetPhysicalDeviceFirmware()
        {
            IDiscoveredDeviceModel discoveredDevice = deviceResolver.GetDiscoveredDeviceById(model.DeviceId);
            // Null when discovery does not know the paired DeviceId.
            return discoveredDevice?.FirmwareVersion;
        }

        /// <summary>
        /// The async void signature means callers cannot await completion; the flag is the only
        /// sign that an unpair is running. Because of ConfigureAwait(false), the finally block may
        /// reset the flag on a thread-pool thread.
        /// </summary>
        public async void DisconnectFromDevice()
        {
            isDisconnectingDevice = true;
            try
            {
                // Passes four delegates. The first runs the unpair with the ignore-error flag
                // supplied by the view controller. The second builds the failure text with the
                // device name. The third treats a result as failed only when it has an error and
                // the user did not cancel. The fourth selects the message.
                await viewController.ExecuteWithIgnoreErrorDialog(
                    ignoreError => devicePairOperation.UnpairAsync(model, ignoreError),
                    r => string.Format(Resources.Resources.CannotUnpairDevice, r.Device.EntityName),
                    r => r.Error && !r.IsUserCancelled,
                    r => r.Message).ConfigureAwait(false);
            }
            finally
            {
                isDisconnectingDevice = false;
            }
        }

        public bool CanDisconnectFromDevice(IStatefulDeviceConnection deviceConnection)
        {
            // Requires a non-empty DeviceId, no unpair in progress, and a connection that is
            // established, connecting, or timed out. For example, a paired device in Timeout gives
            // true; any other state gives false.
            return IsPaired() &&
                   !isDisconnectingDevice &&
                   (deviceConnection.State.Equals(ConnectionState.ConnectionEstablished) ||
                    deviceConnection.State.Equals(ConnectionState.Connecting) ||
                    deviceConnection.State.Equals(ConnectionState.Timeout));
        }

        public void ShowTagDependentViewFragments()
        {
            // Navigation happens only when the tags include the alarm application tag and the view
            // configuration shows hardware ids.
            if (deviceTags.Contains(Resources.Resources.ApplicationTagAlarm) && viewConfiguration.ShowHardwareId)
            {
                navigationRequestPerformer.PerformNavigation("AlarmSystemSidebarFragment",
                    "DeviceSidebarModuleContainer", model.Id, true);
            }
        }

        private bool IsPaired()
        {
            // A null model or an empty DeviceId both count as unpaired.
            return !string.IsNullOrEmpty(model?.DeviceId);
        }
    }
}
