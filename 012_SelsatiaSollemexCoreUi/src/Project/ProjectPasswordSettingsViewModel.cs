/*
 * Backs the password settings panel for the project that is currently open. The constructor wires
 * two commands and watches the project's Password property, and each change to it raises either
 * PasswordSetEvent or UnprotectedEvent. The device-password flag is read lazily. Its first read
 * also starts watching that property on the project, and after that each change swaps in a live
 * reader and raises a property change. Changing the password first runs the password check and
 * opens the dialog only when the check authorizes it. Toggling the flag writes it to the project
 * and saves it through a new repository.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Dialogs;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.Security;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Ui.Project
{
    internal class ProjectPasswordSettingsViewModel : NotifyBindableBase, IProjectPasswordSettingsViewModel
    {
        private readonly IDialogService                                                                          dialogService;
        private readonly Func<IProjectModel, PasswordDialogConfiguration, IProjectPasswordEnterDialogViewModel> createDialogViewModel;
        private readonly ICurrentProjectProvider                                                                 projectProvider;
        private readonly IRepositoryFactory                                                                      repositoryFactory;
        private readonly Lazy<IPasswordCheck>                                                                    passwordCheck;
        /// <summary>
        /// Resolved once, on first read, and never reset, so later password changes reach listeners
        /// only through the two events.
        /// </summary>
        private readonly Lazy<string>                                                                            startState;
        /// <summary>
        /// Not readonly because SetNewUseProjectPasswordAsDevicePasswordValue replaces it after the
        /// first change notification.
        /// </summary>
        private          Lazy<bool>                                                                              useProjectPasswordAsDevicePasswordLazy;

        public ProjectPasswordSettingsViewModel(IDialogService dialogService,
                                                Func<IProjectModel, PasswordDialogConfiguration, IProjectPasswordEnterDialogViewModel> createDialogViewModel,
                                                ICurrentProjectProvider projectProvider,
                                                IRepositoryFactory repositoryFactory,
                                                Lazy<IPasswordCheck> passwordCheck, IProjectPasswordService passwordService)
        {
            this.dialogService = dialogService;
            this.createDialogViewModel = createDialogViewModel;
            this.projectProvider = projectProvider;
            this.repositoryFactory = repositoryFactory;
            this.passwordCheck = passwordCheck;
            // Nothing follows the await, so ConfigureAwait(false) only lets the dialog task finish
            // off the UI context.
            this.ChangePasswordCommand = new RelayCommand(async _ => await this.ChangeProjectPassword().ConfigureAwait(false));
            this.UseProjectPasswordAsDevicePasswordCommand = new RelayCommand(this.SetUseProjectPasswordAsDevicePassword);
            // The first read of UseProjectPasswordAsDevicePassword runs
            // InitUseProjectPasswordProperty, which is also where that property's observer gets
            // registered.
            this.useProjectPasswordAsDevicePasswordLazy = new Lazy<bool>(this.InitUseProjectPasswordProperty);
            this.RegisterForProejctPasswordChangeEvent();
            // The project is looked up when StartState is first read, not at construction, so it
            // reflects whichever project is open at that moment.
            this.startState = new Lazy<string>(() => passwordService.HasPassword(this.GetCurrentProject()) ? ProjectProtectedState : ProjectUnProtectedState);
        }

        public event EventHandler PasswordSetEvent;

        public event EventHandler UnprotectedEvent;

        /// <summary>
        /// Null-conditional chain yields false when there is no provider, no open project, or
        /// SyriTro is not true.
        /// </summary>
        public bool IsSyriTro => this.projectProvider?.GetCurrentOpenedProject()?.SyriTro == true; 

        public string Title => Resources.Resources.ProjectPassword;

        public string AutomationId => "ProjectPasswordSettingsView";

        public ICommand ChangePasswordCommand { get; }

        public ICommand UseProjectPasswordAsDevicePasswordCommand { get; }

        public string StartState => this.startState.Value;

        public bool UseProjectPasswordAsDevicePassword => this.useProjectPasswordAsDevicePasswordLazy.Value;

        public bool IsVisible => true;

        private static readonly string ProjectProtectedState = "PasswordProtected";

        private static readonly string ProjectUnProtectedState = "UnProtected"; 

        internal Task ChangeProjectPassword()
        {
            var project = this.GetCurrentProject();

            // Value creates the check on first use; when not authorized, a completed task is
            // returned and no dialog appears.
            if (this.passwordCheck.Value.Execute(project).Authorized)
            {
                // The dialog view model is built for this project in change-password mode and
                // shown typed as IPasswordEnterDialogViewModel.
                return this.dialogService.ShowDialogWithViewModelAsync<IPasswordEnterDialogViewModel>(this.createDialogViewModel?.Invoke(project, PasswordDialogConfiguration.ChangePasswordSet));
            }

            return Task.CompletedTask;
        }

        protected virtual void RaisePasswordSetEvent()
        {
            this.PasswordSetEvent?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void RaiseUnprotectedEvent()
        {
            this.UnprotectedEvent?.Invoke(this, EventArgs.Empty);
        }

        private IProjectModel GetCurrentProject()
        {
            return this.projectProvider.GetCurrentOpenedProject(); 
        }

        private bool InitUseProjectPasswordProperty()
        {
            var project = this.projectProvider.GetCurrentOpenedProject();

            // Watches the project that was open at first read; every later change to its flag goes
            // to SetNewUseProjectPasswordAsDevicePasswordValue.
            PropertyObserverFactory.CreateStatic(project
                                                 , nameof(IProjectModel.UseProjectPasswordAsDevicePassword)
                                                 , this.SetNewUseProjectPasswordAsDevicePasswordValue)
                                   .Register(this);

            return project.UseProjectPasswordAsDevicePassword; 
        }

        private void SetNewUseProjectPasswordAsDevicePasswordValue(IProjectModel project)
        {
            // Replaces the cached value with a reader of the observed project, and the property
            // change below makes bindings fetch it again.
            this.useProjectPasswordAsDevicePasswordLazy = new Lazy<bool>(() =>
            {
                return project.UseProjectPasswordAsDevicePassword;
            });

            this.RaisePropertyChanged(nameof(UseProjectPasswordAsDevicePassword));
        }

        private void SetUseProjectPasswordAsDevicePassword(object obj)
        {
            // Command parameters that are not a bool are ignored.
            if (obj is bool value)
            {
                using (var repo = this.repositoryFactory.CreateRepository())
                {
                    var project = this.projectProvider.GetCurrentOpenedProject();

                    project.UseProjectPasswordAsDevicePassword = value;

                    // If the factory returns no repository, the flag is still set on the in-memory
                    // project, but Update and SaveChanges are skipped.
                    repo?.Update(project);

                    repo?.SaveChanges("ChangeLogUseProjectPasswordAsDevicePassword");
                }
            }
        }

        private void RegisterForProejctPasswordChangeEvent()
        {
            PropertyObserverFactory.CreateStatic(this.GetCurrentProject(), nameof(IProjectModel.Password), this.OnPasswordChanged, true).Register(this);
        }

        private void OnPasswordChanged(IProjectModel obj)
        {
            // A null or empty password both count as unprotected.
            if (string.IsNullOrEmpty(obj.Password))
            {
                this.RaiseUnprotectedEvent();
            }
            else
            {
                this.RaisePasswordSetEvent();
            }
        }
    }
}
