/*
 * Wraps a current-project provider so that opening a password-protected project requires
 * authorization; every other call passes through unchanged. When the project has a password and is
 * not yet authorized, the password check runs. Only an authorized result lets the wrapped provider
 * open the project; otherwise the open returns Unauthorized. The nested password check shows the
 * enter-password dialog and turns its outcome into a result.
 */
namespace Selsatia.Sollemex.Core.Project
{
    using System;
    using System.Collections.Generic;

    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Dialogs;
    using Selsatia.Sollemex.Core.Contracts.Projects;
    using Selsatia.Sollemex.Core.Contracts.Security;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Types;

    internal class ProjectPasswordDecorator
        : ICurrentProjectProvider
    {
        private readonly ICurrentProjectProvider decorated;
        /// <summary>
        /// Both services are lazy, so they are resolved only when opening first reads them and are
        /// not needed to build this decorator.
        /// </summary>
        private readonly Lazy<IPasswordCheck> passwordCheck;
        private readonly Lazy<IProjectPasswordService> projectPasswordService;

        public ProjectPasswordDecorator(
            ICurrentProjectProvider currentProjectProvider,
            Lazy<IPasswordCheck> passwordCheck,
            Lazy<IProjectPasswordService> projectPasswordService)
        {
            this.decorated = currentProjectProvider;
            this.passwordCheck = passwordCheck;
            this.projectPasswordService = projectPasswordService;
        }

        public bool IsProjectOpen()
        {
            return this.decorated.IsProjectOpen();
        }

        public bool CloseProject()
        {
            return this.decorated.CloseProject();
        }

        public IIdObject GetCurrentProjectId()
        {
            return this.decorated.GetCurrentProjectId();
        }

        public IProjectModel GetCurrentOpenedProject()
        {
            return this.decorated.GetCurrentOpenedProject();
        }

        public bool IsProjectOpen(IServiceObject project)
        {
            return this.decorated.IsProjectOpen(project);
        }

        public void ForceCloseProject()
        {
            this.decorated.ForceCloseProject();
        }

        public void UpdateLastChangedProperty(IRepository repository)
        {
            this.decorated.UpdateLastChangedProperty(repository);
        }

        public bool IsInProject(IServiceObject trans)
        {
            return this.decorated.IsInProject(trans);
        }

        public bool IsInProject(IIdObject trans)
        {
            return this.decorated.IsInProject(trans);
        }

        public T GetSystemSettings<T>()
            where T : class, ISystemSettingsModel
        {
            return this.decorated.GetSystemSettings<T>();
        }

        public ISystemSettingsModel GetSystemSettingsByType(SystemTypeEnum systemType)
        {
            return this.decorated.GetSystemSettingsByType(systemType);
        }

        public IEnumerable<ISystemSettingsModel> GetSystemsSettings()
        {
            return this.decorated.GetSystemsSettings();
        }

        public ProjectOpenResult OpenProject(IProjectModel projectModel)
        {
            // There are three cases. A project with no password, or with a password already
            // authorized, opens directly through the else branch. A password that is not yet
            // authorized goes through the check, and IsAuthorized is asked only when HasPassword
            // is true.
            if (this.projectPasswordService.Value.HasPassword(projectModel) && false == this.projectPasswordService.Value.IsAuthorized(projectModel))
            {
                var result = this.passwordCheck.Value.Execute(projectModel);
                if (result.Authorized)
                {
                    return decorated.OpenProject(projectModel);
                }
            }
            else {
                return decorated.OpenProject(projectModel);
            }
            // Reached only when the check did not authorize, for example after the user canceled
            // the dialog.
            return ProjectOpenResult.Unauthorized;
        }

        internal class PasswordCheck
            : IPasswordCheck
        {
            private readonly IDialogService dialogService;
            private readonly Func<IProjectModel, PasswordDialogConfiguration, IProjectPasswordEnterDialogViewModel>
                createDialogViewModel;
            private readonly IProjectPasswordService passwordService;

            public PasswordCheck(
                IDialogService dialogService,
                Func<IProjectModel, PasswordDialogConfiguration, IProjectPasswordEnterDialogViewModel>
                    createDialogViewModel,
                IProjectPasswordService passwordService)
            {
                this.dialogService = dialogService;
                this.createDialogViewModel = createDialogViewModel;
                this.passwordService = passwordService;
            }

            public IPasswordResult Execute(IProjectModel projectModel)
            {
                // A service that reports no password authorizes without any dialog. If the service
                // reference is null, the null-conditional comparison is false and the dialog is
                // shown.
                if (passwordService?.HasPassword(projectModel) == false)
                {
                    return new PasswordResult {Authorized = true};
                }
                var dialog = dialogService.ShowDialogWithViewModelAsync<IPasswordEnterDialogViewModel>(
                    createDialogViewModel?.Invoke(projectModel, PasswordDialogConfiguration.JustEnterPassword));
                // Any non-null dialog result counts as authorized; this method does not itself
                // look at what was entered. A null result yields Canceled, with Authorized left
                // false.
                return dialog.Result == null ? new PasswordResult {Canceled = true} : new PasswordResult {Authorized = true};
            }

            /// <summary>
            /// Both flags default to false, so each result sets exactly one of them.
            /// </summary>
            private class PasswordResult
                : IPasswordResult
            {
                public bool Authorized { get; set; }

                public bool Canceled { get; set; }
            }
        }
    }
}
