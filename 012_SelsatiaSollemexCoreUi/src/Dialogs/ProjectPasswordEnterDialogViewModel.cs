/*
 * Backs a project password dialog that either checks an entered password or applies a new one. The
 * constructor picks a start state from the dialog configuration. TryAuthorizeAsync closes the
 * dialog when the password service accepts the entered password, and otherwise raises a
 * wrong-password event. ChangePasswordAsync marks itself busy, which turns CanChangePassword off.
 * It then disconnects connected paired devices when the service reports no current project
 * password, passes the new password and a repository to the service, and persists the project
 * unless persistence is skipped. It finishes by raising a success or error event, and the busy
 * mark is cleared in every outcome.
 */
namespace Selsatia.Sollemex.Core.Ui.Dialogs
{
    using System;
    using System.Collections.Generic;
    using System.Windows;

    using log4net;

    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Dialogs;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.GdsApi;
    using Selsatia.Sollemex.Core.Contracts.Projects;
    using Selsatia.Sollemex.Core.Contracts.Security;
    using Selsatia.Sollemex.Resources;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.Logging;
    using Selsatia.Sollemex.Universal.Types;

    public class ProjectPasswordEnterDialogViewModel : PasswordEnterDialogViewModelBase, IProjectPasswordEnterDialogViewModel
    {
        /// <summary>
        /// StartState holds one of these two names or ChangePasswordState, depending on the dialog
        /// configuration.
        /// </summary>
        private const string EnterProjectPasswordState = "EnterProjectPasswordState";

        private const string SetProjectPasswordState = "SetProjectPasswordState";

        public ProjectPasswordEnterDialogViewModel(
            IDialogService dialogService,
            IProjectModel projectModel,
            PasswordDialogConfiguration dialogConfiguration,
            IProjectPasswordService passwordService,
            IRepositoryFactory repositoryFactory,
            IDevicesCollectionProvider devicesCollectionProvider,
            IStatefulConnectionPool statefulConnectionPool,
            bool skipPersistence = false)
            : base(dialogService)
        {
            this.projectModel = projectModel;
            this.dialogConfiguration = dialogConfiguration;
            this.passwordService = passwordService;
            this.repositoryFactory = repositoryFactory;
            this.devicesCollectionProvider = devicesCollectionProvider;
            this.statefulConnectionPool = statefulConnectionPool;
            this.skipPersistence = skipPersistence;
            this.Title = Resources.EnterPasswordDialogTitle;
            this.ViewName = "PasswordEnterDialogView";
            this.InternalCommand = new MessageDialogCommand();
            this.EnteredPassword = string.Empty;
            this.PasswordConsistent = false;
            // Name stays null when no project model was passed.
            this.Name = this.projectModel?.EntityName;

            // Must follow the assignment of dialogConfiguration, since SetStartState switches on
            // that field.
            this.SetStartState();
            this.HelpChapter = "main/Projects/ProjectSettings.htm#ProjectPassword";
        }

        /// <summary>
        /// Reports false while a change is running, on top of whatever the base allows.
        /// </summary>
        public override bool CanChangePassword => base.CanChangePassword && !this.changingPassword;

        public string SecurityInfoHint => Resources.SecurityInfoHint;

        public string HelpChapterLostPassword => "main/General/Password_Security_Level.htm#LostPassword";

        public bool ShouldReplacePassword => false;

        public string ChangePasswordAdvice => string.Empty;

        public string StartState { get; private set; }

        /// <summary>
        /// Maps to the same state name that the change configurations use as their start state.
        /// </summary>
        public string ApplyingNewPasswordState => ChangePasswordState;

        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(PasswordEnterDialogViewModel));

        private readonly IProjectModel projectModel;

        private readonly PasswordDialogConfiguration dialogConfiguration;

        private readonly IProjectPasswordService passwordService;

        private readonly IRepositoryFactory repositoryFactory;
        private readonly bool skipPersistence;
        private readonly IDevicesCollectionProvider devicesCollectionProvider;
        private readonly IStatefulConnectionPool statefulConnectionPool;

        /// <summary>
        /// Written only through SetChangingPassword, so that every change raises a notification for
        /// CanChangePassword.
        /// </summary>
        private bool changingPassword;

        private MessageDialogCommand InternalCommand { get; }

        /// <summary>
        /// Only a password the service accepts closes the dialog. A rejected one leaves it open and
        /// raises the wrong-password event.
        /// </summary>
        public void TryAuthorizeAsync()
        {
            if (this.passwordService.VerifyProjectPassword(this.projectModel, this.EnteredPassword))
            {
                this.Close();
                return;
            }

            this.RaisePasswordWrongEvent();
        }

        public async void ChangePasswordAsync()
        {
            // Set before the first await, so CanChangePassword already reads false while devices
            // are disconnecting.
            this.SetChangingPassword(true);
            
            // The cursor object is disposed when this block ends, after the finally has cleared
            // the busy mark.
            using (new MouseCursorFactory().Create(null))
            {
                try
                {
                    // Devices are disconnected only when the service reports that the project has
                    // no current password.
                    if (!this.passwordService.HasCurrentProjectPassword())
                    {
                        // Both a missing provider and a null result fall back to an empty
                        // collection, so the loop simply does nothing.
                        var physicalDevices = ((IEnumerable<IPhysicalDeviceModel>)this.devicesCollectionProvider?.GetAllPairedDevices()) ?? new SelsatiaObservableCollection<IPhysicalDeviceModel>();
                        foreach (var physicalDevice in physicalDevices)
                        {
                            // Looks up each device's connection in the pool by device ID and
                            // disconnects the connected ones one after another, awaiting each
                            // disconnect before moving on.
                            var connection = this.statefulConnectionPool.GetConnection(physicalDevice.DeviceId);
                            if (connection.IsConnected)
                            {
                                // Awaiting on the captured context keeps the rest of this method,
                                // including the property-change notifications, on the UI thread.
                                await connection.DisconnectAsync();
                            }
                        }

                    }

                    // The service receives the repository even when it is null or when persistence
                    // is skipped. Only Update and SaveChanges are guarded.
                    using (var repository = this.repositoryFactory.CreateRepository())
                    {
                        this.passwordService.ChangeProjectPassword(this.projectModel, this.NewEnteredPassword, repository);
                        if (!this.skipPersistence)
                        {
                            repository?.Update(this.projectModel);
                            repository?.SaveChanges(false);
                        }
                    }
                    // Raised only after the change and any save have completed without throwing.
                    this.RaiseSuccessfulChangedPasswordEvent();
                }
                catch (Exception)
                {
                    // Any exception, whether from a disconnect, the service or the save, ends
                    // here. The user sees this fixed detail and the exception object is not kept.
                    this.SetErrorDetails("Unable to store new password to project model.");
                    this.RaiseErrorOnChangePasswordEvent();
                    Log.Warn($"Failed to ApplyNew Project Password.");
                }
                finally
                {
                    // Runs in every outcome, so CanChangePassword can turn true again.
                    SetChangingPassword(false);
                }
            }
        }

        private void SetChangingPassword(bool changing)
        {
            this.changingPassword = changing;
            // Bindings have to re-read CanChangePassword, because it combines the base value with
            // this flag.
            RaisePropertyChanged(nameof(CanChangePassword));
        }

        private void SetStartState()
        {
            // For example, ChangePasswordSet and ChangePassword both start in ChangePasswordState,
            // and SetPassword starts in SetProjectPasswordState.
            switch (this.dialogConfiguration)
            {
                case PasswordDialogConfiguration.SetPassword:
                    this.StartState = SetProjectPasswordState;
                    break;

                case PasswordDialogConfiguration.ChangePassword:
                case PasswordDialogConfiguration.ChangePasswordSet:
                    this.StartState = ChangePasswordState;
                    break;

                // Every other configuration opens in the plain enter state.
                default:
                    this.StartState = EnterProjectPasswordState;
                    break;
            }
        }

        /// <summary>
        /// The explicit interface implementation forwards straight to the base Close.
        /// </summary>
        void IDialogBase.Close(MessageDialogCommand result)
        {
            base.Close(result);
        }
    }
}
