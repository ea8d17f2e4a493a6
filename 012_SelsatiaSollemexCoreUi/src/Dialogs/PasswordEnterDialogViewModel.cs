/*
 * Drives a password dialog for one device through named view states. In TryAuthorizeAsync the
 * entered password is stored with the password service and the device's pooled connection is
 * opened. The outcome is then reported through events (wrong password, connection error, new
 * password wanted, factory password change requested), or the dialog closes. ChangePasswordAsync
 * applies a new password and holds CanChangePassword false while it runs. The dialog configuration
 * decides which state StartState, RetryState and ApplyingNewPasswordState return. The
 * change-password advice and the replace-password decision are worked out on first read and then
 * cached.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Dialogs;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Security;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Types;
using System;
using System.Security;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Core.Ui.Dialogs
{
    public class PasswordEnterDialogViewModel : PasswordEnterDialogViewModelBase, IPasswordEnterDialogViewModel, IDialogBase
    {
        #region fields

        /// <summary>
        /// Each state name equals its identifier through nameof, for example "EnterPasswordState",
        /// so the strings stay in step with renames.
        /// </summary>
        private const string EnterPasswordState = nameof(EnterPasswordState);
        private const string ChangingPasswordState = nameof(ChangingPasswordState);
        private const string ChangeFirmwarePasswordState = nameof(ChangeFirmwarePasswordState);
        private const string ChangingFirmwarePasswordState = nameof(ChangingFirmwarePasswordState);

        private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(PasswordEnterDialogViewModel));

        private readonly IDevicePasswordService devicePasswordService;
        private readonly string deviceId;
        private readonly ILocalizedDevicePackageInformationService localizedDevicePackageInformation;
        private readonly PasswordDialogConfiguration dialogConfiguration;
        private readonly Lazy<string> changePasswordAdvice;
        private readonly IStatefulDeviceConnection connection;
        /// <summary>
        /// Evaluated at most once; later reads of ShouldReplacePassword return the cached result
        /// even if the project or assignment state changes.
        /// </summary>
        private readonly Lazy<bool> shouldReplacePassword;
        private readonly Func<string, IConnectionGuard> createConnectGuard;
        /// <summary>
        /// True only between the two EnterApplyingNewPasswordState calls in ChangePasswordAsync.
        /// </summary>
        private bool changingPassword;

        #endregion

        #region ctor

        public PasswordEnterDialogViewModel(
            IDialogService dialogService,
            IStatefulConnectionPool connectionPool,
            IDevicePasswordService passwordService,
            IProjectPasswordService projectPasswordService,
            IDeviceAssignmentContext deviceAssignmentContext,
            string deviceId,
            ILocalizedDevicePackageInformationService localizedDevicePackageInformation,
            PasswordDialogConfiguration dialogConfiguration,
            IDeviceResolver deviceResolver,
            Func<string, IConnectionGuard> createConnectionGuard)
            : base(dialogService)
        {
            this.deviceId = deviceId;
            this.localizedDevicePackageInformation = localizedDevicePackageInformation;
            this.dialogConfiguration = dialogConfiguration;
            this.createConnectGuard = createConnectionGuard;

            devicePasswordService = passwordService;
            Title = Resources.Resources.EnterPasswordDialogTitle;
            ViewName = "PasswordEnterDialogView";

            InternalCommand = new MessageDialogCommand();
            EnteredPassword = string.Empty;
            PasswordConsistent = false;
            Name = deviceResolver.GetEntityName(this.deviceId);

            // The connection is looked up once per dialog, so every connect and status check below
            // uses this same instance for deviceId.
            connection = connectionPool.GetConnection(this.deviceId);
            // Falls back to an empty string when the device package has no hint or the hint is
            // marked unavailable, so ChangePasswordAdvice is never null from this path.
            changePasswordAdvice = new Lazy<string>(() =>
            {
                var hint = this.localizedDevicePackageInformation.GetAdvice(DeviceHintEnum.ChangePasswordAdvice, deviceId);
                if (hint != null && hint.Available)
                {
                    return hint.Value;
                }

                return string.Empty;
            });

            shouldReplacePassword = new Lazy<bool>(() =>
            {
                // All three conditions must hold, and && stops at the first false one; for
                // example, outside a device assignment neither project password query runs.
                return deviceAssignmentContext.IsInAssignment() && projectPasswordService.HasCurrentProjectPassword() && projectPasswordService.ShouldReplaceDevicePassword();
            });
            HelpChapter = "main/General/Settings.htm#SettingsPassword";
        }

        /// <summary>
        /// Runs only the base parameterless path and assigns none of the fields the other
        /// constructor sets.
        /// </summary>
        internal PasswordEnterDialogViewModel()
        {
        }

        #endregion

        #region events

        /// <summary>
        /// Tells the owner of this view that the view is about to connect to the device.
        /// </summary>
        public event EventHandler ConnectingAsyncEvent;

        /// <summary>
        /// Tells the owner of this view that the view is about to change the devices password.
        /// </summary>
        public event EventHandler ChangingPasswordEvent;

        /// <summary>
        /// Tells the owner of this view that the view requests to change the factory password.
        /// </summary>
        public event EventHandler ChangePasswordRequestedEvent;

        /// <summary>
        /// Event raised when connecting to the device ends in any error.
        /// </summary>
        public event EventHandler ErrorConnectionAttemptEvent;

        /// <summary>
        /// An event that gets raised when a new password is to be entered after a successful connection.
        /// </summary>
        public event EventHandler NewPasswordEvent;

        #endregion

        public string SecurityInfoHint => Resources.Resources.SecurityInfoHint;

        public string HelpChapterLostPassword => "main/General/Password_Security_Level.htm#LostPassword";

        public bool ShouldReplacePassword => shouldReplacePassword.Value;

        /// <summary>
        /// Adds the local changingPassword flag to the base rule, so the value is false while a new
        /// password is being applied.
        /// </summary>
        public override bool CanChangePassword => base.CanChangePassword && !changingPassword;

        /// <summary>
        /// Gets the advice what to do if entering/changing the password fails.
        /// </summary>
        public string ChangePasswordAdvice => changePasswordAdvice.Value;

        /// <summary>
        /// Gets the start state to use.
        /// </summary>
        public string StartState
        {
            get
            {
                // With NEW_PASSWORD and an authorized connection the dialog starts in
                // ChangePasswordState. An unauthorized connection under NEW_PASSWORD, or any other
                // configuration, starts in EnterPasswordState.
                return dialogConfiguration == PasswordDialogConfiguration.NEW_PASSWORD && !connection.IsUnauthorized ?
                    ChangePasswordState :
                    EnterPasswordState;
            }
        }

        /// <summary>
        /// NEW_PASSWORD retries in ChangePasswordState; every other configuration retries in
        /// ChangeFirmwarePasswordState.
        /// </summary>
        public override string RetryState => dialogConfiguration == PasswordDialogConfiguration.NEW_PASSWORD ? ChangePasswordState : ChangeFirmwarePasswordState;

        /// <summary>
        /// Gets the changing password state to use.
        /// </summary>
        public string ApplyingNewPasswordState => dialogConfiguration == PasswordDialogConfiguration.NEW_PASSWORD ? ChangingPasswordState : ChangingFirmwarePasswordState;

        private MessageDialogCommand InternalCommand { get; }

        #region methods

        /// <summary>
        /// Being async void, this method's exceptions cannot be awaited by the caller. The checks
        /// after connecting run in a fixed order, and each failure returns before the next check.
        /// </summary>
        public async void TryAuthorizeAsync()
        {
            RaiseConnectingAsyncEvent();
            // A null factory yields a null resource, which using accepts. The guard is disposed
            // once ConnectAsync completes, before any status is read.
            using (createConnectGuard?.Invoke(this.deviceId))
            {
                // The password is stored with the service before the connect attempt starts.
                this.devicePasswordService.UpdatePassword(this.deviceId, this.EnteredPassword.ToSecureString());
                await this.connection.ConnectAsync(false)
                        .ConfigureAwait(true);
            }

            // An unauthorized connection is reported as a wrong password and ends the attempt
            // before readability is checked.
            if (this.connection.IsUnauthorized)
            {
                RaisePasswordWrongEvent();
                return;
            }

            if (!this.connection.IsReadable)
            {
                ErrorDetails = Resources.Resources.DeviceCommandExecutionCurrentlyNotPossible;
                RaiseErrorConnectionAttemptEvent();
                return;
            }

            // Both flags are passed as false. Any failure here raises the connection error event
            // instead of continuing to the configuration-specific branch.
            var getDeviceConfigurationIpcTask = await this.connection.GetDeviceConfigurationIpcAsync(false, false)
                .ConfigureAwait(true);
            if (!getDeviceConfigurationIpcTask.Success)
            {
                // ConfigureAwait(true) keeps the rest on the UI thread, since the event raised
                // below updates the view.
                await this.SetErrorDetails(getDeviceConfigurationIpcTask)
                    .ConfigureAwait(true);

                RaiseErrorConnectionAttemptEvent();

                Log.Warn("Failed to GetDeviceConfigurationIpcAsync. Skipping initial firmware password test.");
                return;
            }

            // NEW_PASSWORD always asks for a new password. FIRMWARE_PASSWORD asks for a change
            // only while the device reports its factory password as active; every other case
            // closes the dialog.
            if (this.dialogConfiguration == PasswordDialogConfiguration.NEW_PASSWORD)
            {
                RaiseNewPasswordEvent();
            }
            else if (this.dialogConfiguration == PasswordDialogConfiguration.FIRMWARE_PASSWORD && getDeviceConfigurationIpcTask.Result.FactoryPasswordActive)
            {
                RaiseChangePasswordRequestedEvent();
            }
            else
            {
                Close();
            }
        }

        /// <summary>
        /// The finally block clears the changing flag on success, on a failed result and on an
        /// exception from ApplyNewPassword alike.
        /// </summary>
        public async void ChangePasswordAsync()
        {
            try
            {
                // Set before the event and the service call, so CanChangePassword already reports
                // false while the new password is applied.
                EnterApplyingNewPasswordState(true);
                RaiseChangingPasswordEvent();
                var result =
                    await this.devicePasswordService.ApplyNewPassword(this.deviceId, NewEnteredPassword?.ToSecureString())
                        .ConfigureAwait(true);

                if (!result.Success)
                {
                    await this.SetErrorDetails(result)
                        .ConfigureAwait(true);

                    RaiseErrorOnChangePasswordEvent();
                    Log.Warn("Failed to ApplyNewPassword.");
                    return;
                }

                RaiseSuccessfulChangedPasswordEvent();
            }
            finally
            {
                EnterApplyingNewPasswordState(false);
            }
        }

        /// <summary>
        /// The explicit interface member forwards the given result to the base Close.
        /// </summary>
        void IDialogBase.Close(MessageDialogCommand result)
        {
            base.Close(result);
        }

        /// <summary>
        /// Raises the <see cref="ConnectingAsyncEvent"/>.
        /// </summary>
        protected virtual void RaiseConnectingAsyncEvent()
        {
            // With no subscribers, the null-conditional call does nothing.
            ConnectingAsyncEvent?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raises the <see cref="ChangePasswordRequestedEvent"/>.
        /// </summary>
        protected virtual void RaiseChangePasswordRequestedEvent()
        {
            ChangePasswordRequestedEvent?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raises the <see cref="ChangingPasswordEvent"/>.
        /// </summary>
        protected virtual void RaiseChangingPasswordEvent()
        {
            ChangingPasswordEvent?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raises the <see cref="NewPasswordEvent"/>.
        /// </summary>
        protected virtual void RaiseNewPasswordEvent()
        {
            NewPasswordEvent?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raises the <see cref="ErrorConnectionAttemptEvent"/>.
        /// </summary>
        protected virtual void RaiseErrorConnectionAttemptEvent()
        {
            ErrorConnectionAttemptEvent?.Invoke(this, EventArgs.Empty);
        }

        private Task SetErrorDetails<T>(IConnectionCommandResult<T> connectionCommandResult)
            where T : IGdsResponse
        {
            // The command result carries no reason, and the device's error (Result.Error) no
            // details that name a wrong password length, so the unknown-error text is shown.
            ErrorDetails = Resources.Resources.UnknownError;
            // Returns a completed task so callers can await it the same way they would await an
            // asynchronous lookup.
            return Task.CompletedTask;
        }

        private void EnterApplyingNewPasswordState(bool value)
        {
            changingPassword = value;
            // Raising the change notification lets bindings re-read CanChangePassword, which
            // depends on the flag just set.
            RaisePropertyChanged(nameof(CanChangePassword));
        }

        #endregion
    }
}
