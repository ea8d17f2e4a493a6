/*
 * Runs a full pairing: a device selector picks a device, IDeviceAssignment assigns it, and on
 * success the cached project password may be applied to the device. ExecuteInternal only builds
 * the result, and Execute then runs whatever HandleError that result exposes. That delegate is the
 * result's own or, failing that, the one of the nested assignment result, so error dialogs appear
 * only after the whole flow has finished.
 */
namespace Selsatia.Sollemex.Core.Device.Assignment
{
    using System;
    using System.Security;
    using System.Threading.Tasks;
    using Sollemex.Core.Contracts;
    using Sollemex.Core.Contracts.Device;
    using Sollemex.Core.Contracts.Security;
    using Sollemex.Core.Device.Assignment.Interfaces;
    using Sollemex.Interactivity.Converter;
    using Sollemex.Resources;
    using Sollemex.Universal;

    internal class DevicePairService : IDevicePairService
    {
        private readonly Func<IDialogBase> messageDialogCreator;
        private readonly IDeviceSelector deviceSelector;
        private readonly IDeviceAssignment deviceAssignment;
        private readonly IProjectPasswordService projectPasswordService;
        private readonly IDevicePasswordService devicePasswordService;

        public DevicePairService(
            Func<IDialogBase> messageDialogCreator,
            IDeviceSelector deviceSelector,
            IDeviceAssignment deviceAssignment,
            IProjectPasswordService projectPasswordService,
            IDevicePasswordService devicePasswordService)
        {
            this.messageDialogCreator = messageDialogCreator;
            this.deviceSelector = deviceSelector;
            this.deviceAssignment = deviceAssignment;
            this.projectPasswordService = projectPasswordService;
            this.devicePasswordService = devicePasswordService;
        }

        /// <summary>
        /// Both conditions must hold, and ShouldReplaceDevicePassword is only asked when a current
        /// project password exists.
        /// </summary>
        private bool ShouldReplacePassword => this.projectPasswordService.HasCurrentProjectPassword() && this.projectPasswordService.ShouldReplaceDevicePassword();

        /// <summary>
        /// Each read returns a new delegate; that delegate returns null when no dialog factory was
        /// injected.
        /// </summary>
        private Func<string, IDialogBase> PairingErrorDialog
        {
            get
            {
                return (deviceInformation) =>
                {
                    var dialog = this.messageDialogCreator?.Invoke();
                    if (dialog != null)
                    {
                        dialog.Title = Resources.ErrorPairingDeviceTitle;
                        dialog.Content = string.Format(Resources.ErrorPairingDeviceContent, deviceInformation);
                        dialog.Commands.Add(new MessageDialogCommand(dialog.Close, Resources.Close));
                    }

                    return dialog;
                };
            }
        }

        public async Task<IResult> Execute(
            IPhysicalDeviceModel physicalDeviceModel, DevicePairContext pairContext = DevicePairContext.General)
        {
            var pairServiceResult = await this.ExecuteInternal(physicalDeviceModel, pairContext).ConfigureAwait(false);

            // Through DevicePairServiceResult's getter this also picks up the assignment's own
            // HandleError. A successful assignment therefore still runs ShowErrorDialog, which
            // shows nothing unless Error is set.
            var handleError = pairServiceResult?.HandleError;
            if(handleError != null)
            {
                await (handleError?.Invoke()).ConfigureAwait(false);
            }

            return pairServiceResult;
        }

        private async Task<IPairServiceResult> ExecuteInternal(
            IPhysicalDeviceModel physicalDeviceModel, DevicePairContext pairContext = DevicePairContext.General)
        {
            // start device search
            var selectionResult = await this.deviceSelector.Select(physicalDeviceModel).ConfigureAwait(false);
            // Equals on a null selection result is false, so a null result skips this branch and
            // becomes a Failure in the next check.
            if (ResultEnum.UserCancelled.Equals(selectionResult?.Result))
            {
                return new DevicePairServiceResult { Result = ResultEnum.UserCancelled };
            }

            // Any selection outcome other than Success or UserCancelled, including a null result,
            // is reported as SelectFailure.
            if (!ResultEnum.Success.Equals(selectionResult?.Result))
            {
                return new DevicePairServiceResult
                                {
                                    Result = ResultEnum.Failure,
                                    Reason = DevicePairReasonEnum.SelectFailure,
                                    InnerResult = selectionResult,
                                    HandleError = selectionResult?.HandleError ?? (() => this.CreatePairingDialog(selectionResult?.Reason)),
                                };
            }

            var result = await this.deviceAssignment.Assign(physicalDeviceModel, selectionResult?.Device, pairContext).ConfigureAwait(false);

            // The password is written only after a successful assignment, addressed by the model's
            // DeviceId.
            if (result.Result == ResultEnum.Success && ShouldReplacePassword)
            {
                var password = this.projectPasswordService.GetCachedPassword();
                await this.devicePasswordService.ApplyNewPassword(physicalDeviceModel.DeviceId, password).ConfigureAwait(true);
            }

            // HandleError is left unset here, so the getter falls back to the HandleError of the
            // assignment result.
            return new DevicePairServiceResult
                            {
                                Result = result?.Result ?? ResultEnum.Unknown,
                                Reason = DevicePairReasonEnum.AssignFailure,
                                InnerResult = result,
                            };
        }

        private Task CreatePairingDialog(Enum reason)
        {
            // The friendly name of the reason enum becomes the text shown in the error message,
            // and a null conversion gives null.
            var deviceInformation = new EnumToFriendlyNameConverter().Convert(reason, null, null, null)?.ToString();
            var dialog = this.PairingErrorDialog?.Invoke(deviceInformation);
            return dialog?.ShowDialogAsync() ?? Task.CompletedTask;
        }

        private class DevicePairServiceResult : IPairServiceResult
        {
            /// <summary>
            /// Holds an explicitly assigned handler; when it is null, the getter falls back to the
            /// nested result's handler.
            /// </summary>
            private Func<Task> action;

            public ResultEnum Result { get; set; }

            public Enum Reason { get; set; }

            public IResult InnerResult { get; set; }

            public Exception Exception { get; set; }

            public Func<Task> HandleError
            {
                get
                {
                    return this.action ?? (InnerResult as INestedResult)?.HandleError;
                }

                set
                {
                    this.action = value;
                }
            }
        }
    }
}
