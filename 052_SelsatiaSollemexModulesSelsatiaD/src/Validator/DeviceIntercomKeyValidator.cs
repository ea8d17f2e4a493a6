/*
 * Adds one project-check warning when the opened project is explicitly not marked as a trusted
 * intercom project while paired devices exist. The warning text is chosen by count, singular for
 * exactly one paired device and the general text otherwise. Its action, run when the user follows
 * the message, shows a dialog listing intercom devices and publishes a navigation event named
 * "ProjectCheck". The list view model comes from an injected factory, so each activation of the
 * action builds a fresh one.
 */
using System;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.ViewModel;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Properties;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Logging;
using Prism.Events;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Validator
{
    public class DeviceIntercomKeyValidator : ValidatorBase, IValidator
    {
        private readonly IDevicesCollectionProvider devicesProvider;
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly IDialogService dialogService;
        private readonly Func<IIntercomDeviceListViewModel> createIntercomDevicesListViewModel;
        private readonly IEventAggregator eventAggregator;
        private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(DeviceIntercomKeyValidator));

        public DeviceIntercomKeyValidator(IDevicesCollectionProvider devicesProvider, ICurrentProjectProvider currentProjectProvider,
            IDialogService dialogService, Func<IIntercomDeviceListViewModel> createIntercomDevicesListViewModel, IEventAggregator eventAggregator)
        {
            this.devicesProvider = devicesProvider;
            this.currentProjectProvider = currentProjectProvider;
            this.dialogService = dialogService;
            this.createIntercomDevicesListViewModel = createIntercomDevicesListViewModel;
            this.eventAggregator = eventAggregator;
        }

        protected override void ValidateInternal()
        {
            // A null device sequence is treated as zero devices, so no warning is produced in that
            // case.
            var count = devicesProvider.GetAllPairedDevices()?.Count() ?? 0;
            // The comparison is true only when a project is open and its flag is exactly false;
            // with no open project the left side is null, null == false is false, and nothing is
            // reported.
            if (currentProjectProvider.GetCurrentOpenedProject()?.TrustedIntercom == false && count > 0)
            {
                // The project is fetched again here only to log the flag value that triggered the
                // warning.
                Log.Info($@"TrustedIntercom project flag evaluated to {currentProjectProvider.GetCurrentOpenedProject()?.TrustedIntercom}");
                Add(new ValidationMessage(
                    Properties.Resources.ValidationTitleIntercomKeyError,
                    ErrorLevel.Warning,
                    count == 1 ? Properties.Resources.ValidationIntercomKeyErrorForSingleDevice : Properties.Resources.ValidationIntercomKeyError,
                    () =>
                    {
                        // The returned task is not awaited, so the navigation event below is
                        // published as soon as the dialog call returns.
                        dialogService.ShowDialogAsync<string>(createIntercomDevicesListViewModel());
                        eventAggregator.GetEvent<NavigationPerformedEvent>()
                            .Publish(new NavigationPerformedEventArgs("ProjectCheck"));
                    }
                ));
            }
        }
    }
}
