/*
 * Pairs a physical device model with a discovered device by getting a pooled connection for the
 * discovered device's Uid, connecting, checking authorization, optionally showing a pairing-note
 * dialog, and then running the assigning dialog's pairing step. Assign reports every outcome as an
 * AssignmentResult and shows no error dialog itself. Follow-up UI (the error dialog, the
 * firmware-update view or the firmware-settings navigation) is packed into the HandleError
 * delegate for the caller to run later. Any exception raised in the flow is caught and returned as
 * a Failure result.
 */
namespace Selsatia.Sollemex.Core.Device.Assignment
{
    using System;
    using System.Security;
    using System.Threading.Tasks;
    using System.Windows.Threading;
    using Sollemex.Core.Contracts;
    using Sollemex.Core.Contracts.Device;
    using Sollemex.Core.Contracts.Discovery;
    using Sollemex.Core.Contracts.GdsApi;
    using Sollemex.Core.Contracts.Navigation;
    using Sollemex.Core.Contracts.Projects;
    using Sollemex.Core.Contracts.Security;
    using Sollemex.Core.Device.Assignment.Interfaces;
    using Sollemex.Core.Security;
    using Sollemex.Resources;
    using Sollemex.Universal;
    using Sollemex.Universal.Helper;

    /// <summary>
    /// Implements IDeviceAssignment; the constructor also receives current-project and navigation
    /// services but keeps none of them.
    /// </summary>
    internal class DeviceAssignment : IDeviceAssignment
    {
        private readonly Func<IDialogBase> messageDialogCreator;
        private readonly IStatefulConnectionPool connectionPool;
        private readonly Func<IAssigningDeviceDialogViewModel> createAssigningDeviceDialog;
        private readonly Func<DevicePairingNoteConfiguration, IDevicePairNoteDialogViewModel> createCommissioningNoteDialog;
        private readonly IViewController viewController;
        private readonly IPairingNoteConfigurationFactory pairingNoteConfigurationFactory;
        private readonly IProjectNavigation projectNavigator;
        private readonly IDeviceErrorHelper deviceErrorLocalizer;
        private readonly IDeviceConnector deviceConnector;

        public DeviceAssignment(
            IStatefulConnectionPool connectionPool,
            Func<IAssigningDeviceDialogViewModel> createAssigningDeviceDialog,
            Func<DevicePairingNoteConfiguration, IDevicePairNoteDialogViewModel> createCommissioningNoteDialog,
            IViewController viewController,
            ICurrentProjectProvider currentProjectProvider,
            INavigationRequestPerformer navigationRequestPerformer,
            INavigationHistory navigationHistory,
            IPairingNoteConfigurationFactory pairingNoteConfigurationFactory,
            IProjectNavigation projectNavigator,
            Func<IDialogBase> messageDialogCreator,
            IDeviceErrorHelper deviceErrorLocalizer,
            IDeviceConnector deviceConnector)
        {
            this.connectionPool = connectionPool;
            this.createAssigningDeviceDialog = createAssigningDeviceDialog;
            this.createCommissioningNoteDialog = createCommissioningNoteDialog;
            this.viewController = viewController;
            this.pairingNoteConfigurationFactory = pairingNoteConfigurationFactory;
            this.projectNavigator = projectNavigator;
            this.messageDialogCreator = messageDialogCreator;
            this.deviceErrorLocalizer = deviceErrorLocalizer;
            this.deviceConnector = deviceConnector;
        }

        /// <summary>
        /// The pairing-note dialog and the "already assigned" shortcut both come after a successful
        /// authorization check, so a device that is not authorized and readable never reaches
        /// either.
        /// </summary>
        public async Task<INestedResult> Assign(
            IPhysicalDeviceModel device,
            IDiscoveredDeviceModel discoveredDevice,
            DevicePairContext context)
        {
            try
            {
                // Passes null when discoveredDevice is null; what the pool does with a null key is
                // left to the pool.
                var connection = this.connectionPool.GetConnection(discoveredDevice?.Uid);
                await this.deviceConnector.ConnectAsync(connection.DeviceId, device);

                var authorizationResult = await connection.CheckAuthorizationAsync(true).ConfigureAwait(false);
                // The property pattern also rejects a null authorization result, which then drops
                // through to the Canceled check and, failing that, to the empty result at the end.
                if (authorizationResult is { AuthorizedAndReadable: true })
                {
                    var commissioningNoteConfiguration = await this.pairingNoteConfigurationFactory
                        .Create(device, discoveredDevice, connection, context).ConfigureAwait(false);

                    // Only Cancel, GoToActionCenter and FirmwareSettings end the flow here; any
                    // other dialog result falls through and assignment continues.
                    if (commissioningNoteConfiguration.ShowDialog)
                    {
                        var dialogResult = await this.createCommissioningNoteDialog
                            .Invoke(commissioningNoteConfiguration).ShowAsync().ConfigureAwait(false);

                        switch (dialogResult)
                        {
                            case DevicePairNoteResult.Cancel:
                                return new AssignmentResult { Result = ResultEnum.UserCancelled, Reason = dialogResult };
                            case DevicePairNoteResult.GoToActionCenter:
                                // Counted as a user cancel, but HandleError later opens the
                                // firmware-update view for this device's Uid and package.
                                return new AssignmentResult
                                {
                                    Result = ResultEnum.UserCancelled,
                                    Reason = dialogResult,
                                    HandleError = () => this.ShowFirmwareUpdate(discoveredDevice?.Uid, device.PackageId),
                                };
                            case DevicePairNoteResult.FirmwareSettings:
                                return new AssignmentResult
                                {
                                    Result = ResultEnum.UserCancelled,
                                    Reason = dialogResult,
                                    HandleError = () => this.NavigateToFirmwareSettings(),
                                };
                        }
                    }

                    // device was already assigned, so no need to assign it again
                    if (!string.IsNullOrEmpty(device?.DeviceId))
                    {
                        // The pairing-note dialog has already run at this point, so a device that
                        // is already assigned still sees it before it is reported as a Success.
                        return new AssignmentResult
                        {
                            Result = ResultEnum.Success,
                        };
                    }

                    var result = await this.createAssigningDeviceDialog().PairDeviceAsync(device, discoveredDevice)
                        .ConfigureAwait(false);

                    // Success outranks Error, and Error outranks IsUserCancelled. For example,
                    // Success=false, Error=false and IsUserCancelled=true gives UserCancelled,
                    // while all three false gives Unknown. HandleError is attached in every case,
                    // but ShowErrorDialog only shows something when Error is set.
                    return new AssignmentResult
                    {
                        Result = result.Success
                            ? ResultEnum.Success
                            : result.Error
                                ? ResultEnum.Failure
                                : result.IsUserCancelled
                                    ? ResultEnum.UserCancelled
                                    : ResultEnum.Unknown,
                        Reason = result.Error
                            ? result.GdsError?.Code != 0
                                ? DeviceAssignmentErrorEnum.GdsError
                                : DeviceAssignmentErrorEnum.Unknown
                            : DeviceAssignmentErrorEnum.Unknown,
                        HandleError = () => this.ShowErrorDialog(result, discoveredDevice?.PackageId),
                    };
                }

                if (authorizationResult is { Canceled: true })
                {
                    return new AssignmentResult { Result = ResultEnum.UserCancelled };
                }
            }
            catch (Exception ex)
            {
                return new AssignmentResult
                {
                    Result = ResultEnum.Failure,
                    Exception = ex,
                };
            }

            // Reached when authorization is neither authorized-and-readable nor canceled; Result
            // keeps its default value and there is no Reason or HandleError.
            return new AssignmentResult();
        }

        /// <summary>
        /// Returns null when no dialog factory is present. The content is the formatted pairing
        /// error, a blank line, then the localized error text.
        /// </summary>
        private IDialogBase CreatePairingErrorDialog(string deviceInformation, string localizedGdsError)
        {
            var dialog = this.messageDialogCreator?.Invoke();
            if(dialog != null)
            {
                dialog.Title = Resources.ErrorPairingDeviceTitle;
                dialog.Content = string.Format(Resources.ErrorPairingDeviceContent, deviceInformation) + Environment.NewLine + Environment.NewLine + localizedGdsError;
                dialog.Commands.Add(new MessageDialogCommand(dialog.Close, Resources.Close));
            }

            return dialog;
        }

        /// <summary>
        /// Runs as the HandleError of a pairing result and shows a dialog only when that result has
        /// Error set.
        /// </summary>
        private async Task ShowErrorDialog(IDeviceOperationResult deviceOperationResult, string packageId)
        {
            // Starts out as a completed task, so a result without Error awaits nothing.
            Task dialog = Task.CompletedTask; 
            if (deviceOperationResult.Error)
            {
                // ConfigureAwait(true) resumes on the captured context, if there is one, before
                // the dialog is built and shown.
                var localized = await this.deviceErrorLocalizer.GetLocalizedError(deviceOperationResult?.GdsError, packageId).ConfigureAwait(true);
                // The localized text and hint are joined with a space, and null parts become
                // empty. A null dialog falls back to a completed task.
                dialog = this.CreatePairingErrorDialog(deviceOperationResult?.Device?.ProductInformation?.ProductName, $"{localized?.Text} {localized?.Hint}")?.ShowDialogAsync() ?? Task.CompletedTask;
            }

            await dialog;
        }

        /// <summary>
        /// Queues the view call through Dispatch.Action at Normal priority; the returned completed
        /// task is not linked to that queued work.
        /// </summary>
        private Task ShowFirmwareUpdate(string uid, string packageId)
        {
            Dispatch.Action(() =>
            {
                this.viewController.ShowFirmwareUpdate(uid, packageId);
            }, DispatcherPriority.Normal);

            return Task.CompletedTask;
        }

        private Task NavigateToFirmwareSettings()
        {
            Dispatch.Action(() =>
            {
                this.projectNavigator.ToFirmwareSettings();
            }, DispatcherPriority.Normal);

            return Task.CompletedTask;
        }

        /// <summary>
        /// Used as the Reason of a failed pairing, with GdsError chosen when the pairing result
        /// carries a non-zero GDS error code.
        /// </summary>
        internal enum DeviceAssignmentErrorEnum
        {
            Unknown,
            GdsError,
        }

        /// <summary>
        /// A plain property bag; the code shown never sets InnerResult.
        /// </summary>
        private class AssignmentResult : INestedResult
        {
            public ResultEnum Result { get; set; }

            public Enum Reason { get; set; }

            public IResult InnerResult { get; set; }

            public Exception Exception { get; set; }

            public Func<Task> HandleError { get; set; }
        }
    }
}
