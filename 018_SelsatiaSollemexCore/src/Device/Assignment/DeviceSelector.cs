/*
 * Picks the discovered network device that a project's physical device model should be bound to.
 * It tries three routes in order: the device id already stored on the model, then a MAC address
 * read from its credentials, then a list of unpaired discovered devices matched by type. Every
 * outcome is wrapped in a DeviceSelectorResult carrying a ResultEnum, a DeviceSelectorReasonEnum
 * and, on success, the device. Failures show nothing themselves. They carry a HandleError callback
 * that builds and shows a message dialog only when the caller invokes it. When several exact type
 * matches exist, the user chooses in a selection dialog.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Device.Credentials;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Device.Assignment.Interfaces;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Interfaces.HelpSystem;

namespace Selsatia.Sollemex.Core.Device.Assignment
{
    internal class DeviceSelector : IDeviceSelector
    {
        /// <summary>
        /// Reasons reported through ISelectionResult.Reason; NotSet accompanies both success and
        /// user cancellation.
        /// </summary>
        internal enum DeviceSelectorReasonEnum
        {
            NotSet,

            NoDeviceFound,

            NoMatchingHardwareRevision,

            AssignedDiscoveredDeviceNotFound,

            DiscoveredDeviceByCredentialsNotFound
        }

        private readonly IDiscoveredDeviceCollection discoveredDeviceCollection;
        private readonly Func<IDialogBase> messageDialogCreator;
        /// <summary>
        /// Builds the pick-a-device dialog from the candidates; a null from its ShowAsync is
        /// reported as UserCancelled.
        /// </summary>
        private readonly Func<IEnumerable<IDiscoveredDeviceModel>, ISelectDeviceDialogViewModel> createSelectDeviceDialog;
        /// <summary>
        /// Factory for the per-model candidate list; when it is null, selection falls through to
        /// the no-device hint.
        /// </summary>
        private readonly Func<IPhysicalDeviceModel, IMatchingDevices> createList;
        private readonly IPackageDisplayInformationService packageInformationService;
        private readonly IHelpProvider helpService;
        private readonly IDeviceCredentialsService deviceCredentialsService;

        public DeviceSelector(IDiscoveredDeviceCollection discoveredDeviceCollection, Func<IDialogBase> messageDialogCreator, Func<IEnumerable<IDiscoveredDeviceModel>, ISelectDeviceDialogViewModel> createSelectDeviceDialog, Func<IPhysicalDeviceModel, IMatchingDevices> createList, IPackageDisplayInformationService packageInformationService, IHelpProvider helpService, IDeviceCredentialsService deviceCredentialsService)
        {
            this.discoveredDeviceCollection = discoveredDeviceCollection;
            this.messageDialogCreator = messageDialogCreator;
            this.createSelectDeviceDialog = createSelectDeviceDialog;
            this.createList = createList;
            this.packageInformationService = packageInformationService;
            this.helpService = helpService;
            this.deviceCredentialsService = deviceCredentialsService;
        }

        /// <summary>
        /// Help anchor that is set on the hardware-revision dialog and opened by its help command.
        /// </summary>
        public string HelpChapter { get; } = "main/RemoteAccess/RemoteAccess_SmartConnect.htm#HardwareIndex";

        public Task<ISelectionResult> Select(IPhysicalDeviceModel physicalDeviceModel)
        {
            return SelectInternal(physicalDeviceModel);
        }

        /// <summary>
        /// Single constructor for all outcomes; handleError stays null for success and
        /// cancellation, so callers only get a callback when there is a failure to report.
        /// </summary>
        private static ISelectionResult CreateSelectionResult(ResultEnum result, DeviceSelectorReasonEnum reason, IDiscoveredDeviceModel selectedDevice = null, Func<Task> handleError = null)
        {
            return new DeviceSelectorResult
            {
                Result = result,
                Reason = reason,
                Device = selectedDevice,
                HandleError = handleError
            };
        }

        private async Task<ISelectionResult> SelectInternal(IPhysicalDeviceModel physicalDeviceModel)
        {
            // An already assigned device id decides alone: the model is looked up only by id, and
            // if that device is gone from the discovered collection, selection fails without
            // trying credentials or type matching.
            if (!string.IsNullOrEmpty(physicalDeviceModel?.DeviceId))
            {
                var discoveredDevice = discoveredDeviceCollection[physicalDeviceModel.DeviceId];
                return discoveredDevice != null
                    ? CreateSelectionResult(ResultEnum.Success, DeviceSelectorReasonEnum.NotSet, discoveredDevice)
                    : CreateSelectionResult(ResultEnum.Failure, DeviceSelectorReasonEnum.AssignedDiscoveredDeviceNotFound);
            }

            if (!string.IsNullOrEmpty(physicalDeviceModel?.DeviceCredentialsContent))
            {
                // Credentials only short-circuit the search when they read successfully and expose
                // a MAC; any other credential result falls through to type matching below.
                var credentials = deviceCredentialsService.CreateCredentials(physicalDeviceModel);
                if (credentials is IDeviceCredentialsWithMac withMac && withMac.Result == DeviceCredentialsResult.Success)
                {
                    var discoveredDevice = GetDiscoveredDeviceByMacAddress(physicalDeviceModel.Type, withMac.MacAddress);
                    
                    if (discoveredDevice != null)
                    {
                        return CreateSelectionResult(ResultEnum.Success, DeviceSelectorReasonEnum.NotSet, discoveredDevice);
                    }

                    // A successful credential read with no matching discovered device fails here
                    // rather than falling back to type matching; the dialog names the product and
                    // the MAC that was searched for.
                    return CreateSelectionResult(ResultEnum.Failure, DeviceSelectorReasonEnum.DiscoveredDeviceByCredentialsNotFound, handleError: () => CreateNoDeviceByCredentialsFoundDialog(physicalDeviceModel.ProductInformation.ProductName, withMac.MacAddress).ShowDialogAsync());
                }
            }
            
            // Null propagation means a missing factory or a null list leaves availableDevices
            // null, which matches neither pattern below and ends in the no-device hint.
            var availableDevices = createList?.Invoke(physicalDeviceModel)?.GetResult();

            // Exact type matches take priority; the main-type check is reached only when no
            // candidate has the model's full type.
            if (availableDevices is { ExactDeviceTypeMatch: true })
            {
                return await ShowDeviceSelectionDialogOrSelectDefaultDevice(availableDevices).ConfigureAwait(true);
            }
            
            if (availableDevices is { AnyMainTypeMatches: true })
            {
                // Main type matches but full type does not, so the result fails with a hint
                // comparing expected and found hardware revisions.
                return ShowDialogWithHardwareRevisionInformationHint(physicalDeviceModel, availableDevices);
            }

            return ShowNoDeviceFoundHint(physicalDeviceModel);
        }

        /// <summary>
        /// Tries the MAC as given first, and only for listed device types retries with the next MAC
        /// address.
        /// </summary>
        private IDiscoveredDeviceModel? GetDiscoveredDeviceByMacAddress(string deviceType, string macAddress) => TryFindDiscoveredDevice(macAddress) 
                                                                                                                 ?? TryFindDiscoveredDeviceByFurtherAddress(deviceType, macAddress);

        private IDiscoveredDeviceModel? TryFindDiscoveredDeviceByFurtherAddress(string deviceType, string macAddress)
        {
            // Only device types in this list are also looked up under their MAC plus one; every
            // other type returns null here.
            var gmbhIpTypes = new List<string>{"GIG1LXKXIP"};

            if (!gmbhIpTypes.Contains(deviceType)) return null;
            var furtherMac = GetIncrementedMacAddress(macAddress);
            return TryFindDiscoveredDevice(furtherMac);
        }

        /// <summary>
        /// Treats the colon-separated MAC as a 48-bit hex number and adds one, so 00:11:22:33:44:FF
        /// becomes 00:11:22:33:45:00. On a little-endian platform, the reversed bytes of the long
        /// are in big-endian order. They are joined as two-digit uppercase hex, and Substring(6)
        /// drops the leading "00:00:" of the two high bytes, leaving six octets.
        /// </summary>
        private string GetIncrementedMacAddress(string macAddress)
        {
            long macAddressAsAnInteger = long.Parse(macAddress.Replace(":", string.Empty), NumberStyles.HexNumber);
            long hereYouGoUpGotIt = macAddressAsAnInteger + 1;
            var result = string.Join(":", BitConverter.GetBytes(hereYouGoUpGotIt).Reverse().Select(b => b.ToString("X2"))).Substring(6);
            return result;
        }

        private IDiscoveredDeviceModel? TryFindDiscoveredDevice(string macAddress)
        {
            // Both sides are upper-cased, so lower- and upper-case hex digits compare equal; the
            // first match in collection order wins.
            return discoveredDeviceCollection.FirstOrDefault(
                discovered => discovered.MacAddress.ToUpper().Equals(macAddress.ToUpper()));
        }

        private async Task<ISelectionResult> ShowDeviceSelectionDialogOrSelectDefaultDevice(IMatchingDevicesResult availableDevicesResult)
        {
            // With exactly one candidate it is taken without asking; with zero or several, the
            // selection dialog is shown. This enumeration holds only exact full-type matches, as
            // built by MatchingDevices.Result.
            IDiscoveredDeviceModel selectedDefaultDevice = availableDevicesResult?.Count() == 1 ? availableDevicesResult.First() : await createSelectDeviceDialog.Invoke(availableDevicesResult)
                                                                                                                                         .ShowAsync()
                                                                                                                                         .ConfigureAwait(true);

            // A null choice from the dialog is reported as UserCancelled, not Failure, and carries
            // no error callback.
            var result = selectedDefaultDevice == null
                ? CreateSelectionResult(ResultEnum.UserCancelled, DeviceSelectorReasonEnum.NotSet)
                : CreateSelectionResult(ResultEnum.Success, DeviceSelectorReasonEnum.NotSet, selectedDevice: selectedDefaultDevice);
            return result;
        }

        /// <summary>
        /// The dialog is created lazily inside the callback, so nothing is shown until the caller
        /// runs HandleError.
        /// </summary>
        private ISelectionResult ShowNoDeviceFoundHint(IPhysicalDeviceModel physicalDeviceModel) => CreateSelectionResult(ResultEnum.Failure, DeviceSelectorReasonEnum.NoDeviceFound, handleError: () => CreateNoDeviceFoundDialog(physicalDeviceModel?.ProductInformation.ProductName).ShowDialogAsync());

        private ISelectionResult ShowDialogWithHardwareRevisionInformationHint(IPhysicalDeviceModel physicalDeviceModel, IMatchingDevicesResult availableDevicesResult)
        {
            // Package display information is read now, while the result is built, but the dialog
            // that uses its suffixes is created only when HandleError runs.
            var currentProjectDeviceInformation = packageInformationService?.GetDisplayInformation(physicalDeviceModel?.PackageId);
            var discoveredPackageDisplayInformation = packageInformationService?.GetDisplayInformation(availableDevicesResult.FoundDevice?.PackageId);
            // FoundDevice is the first main-type match whose revision differs from the model's, so
            // the dialog shows that device's name, MAC and address next to the expected and found
            // suffixes.
            return CreateSelectionResult(ResultEnum.Failure, DeviceSelectorReasonEnum.NoMatchingHardwareRevision, handleError: () => CreateNoHardwareRevisionFoundDialog(availableDevicesResult?.FoundDevice, currentProjectDeviceInformation?.Suffix, discoveredPackageDisplayInformation?.Suffix).ShowDialogAsync());
        }

        /// <summary>
        /// Shared shape for the two single-button failure dialogs: title, content and one Close
        /// command.
        /// </summary>
        private IDialogBase CreateStandardDialog(string title, string content)
        {
            var dialog = messageDialogCreator();
            dialog.Title = title;
            dialog.Content = content;
            dialog.Commands.Add(new MessageDialogCommand(dialog.Close, Resources.Resources.Close, true));
            return dialog;
        }

        private IDialogBase CreateNoDeviceFoundDialog(string productName) => CreateStandardDialog(Resources.Resources.NoEligibleDeviceFoundTitle, string.Format(Resources.Resources.NoEligibleDeviceFoundContent, productName));

        private IDialogBase CreateNoDeviceByCredentialsFoundDialog(string productName, string macAddress) => CreateStandardDialog(Resources.Resources.NoDeviceByCredentialsFoundTitle, string.Format(Resources.Resources.NoDeviceByCredentialsFoundContent, productName, macAddress));

        private IDialogBase CreateNoHardwareRevisionFoundDialog(IDiscoveredDeviceModel discoveredDevice,
            string expectedDeviceSuffix, string foundDeviceSuffix)
        {
            var dialog = messageDialogCreator();
            dialog.Title = Resources.Resources.NoEligibleDeviceWithHardwareRevisionFoundTitle;
            dialog.Content = string.Format(
                Resources.Resources.NoEligibleDeviceHardwareRevisionFoundContent, discoveredDevice?.ProductInformation.ProductName,
                expectedDeviceSuffix, foundDeviceSuffix, discoveredDevice?.MacAddress, discoveredDevice?.Address);
            
            // Unlike the standard dialog, this one gets a help command that opens HelpChapter
            // through ShowHelp, plus Close.
            dialog.HelpChapter = HelpChapter;
            dialog.Commands.Add(new MessageDialogCommand(ShowHelp, Resources.Resources.ButtonShowHelp));
            dialog.Commands.Add(new MessageDialogCommand(dialog.Close, Resources.Resources.Close));
            return dialog;
        }

        private void ShowHelp(MessageDialogCommand obj)
        {
            helpService.Show(HelpChapter);
        }

        /// <summary>
        /// Mutable carrier for selection outcomes; CreateSelectionResult only sets Result, Reason,
        /// Device and HandleError, so InnerResult and Exception stay unset here.
        /// </summary>
        private class DeviceSelectorResult : ISelectionResult
        {
            public ResultEnum Result { get; set; }

            public Enum Reason { get; set; }

            public IResult InnerResult { get; set; }

            public Exception Exception { get; set; }

            public Func<Task> HandleError { get; set; }

            public IDiscoveredDeviceModel Device { get; set; }
        }
    }
}
