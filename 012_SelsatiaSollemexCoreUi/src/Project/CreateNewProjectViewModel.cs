/*
 * Backs the new-project form with a name, a project type and a password. Its command is enabled
 * only when the name is not blank and the passwords are marked consistent, and a mismatch is
 * reported through INotifyDataErrorInfo. Creating a project runs these steps in order: close the
 * current project, create the model under a unique name, wrap it through the factory, publish an
 * add event, open the project, close the window and enable project scopes. The name is preset from
 * the validator at construction and reset to a default text after a successful creation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Windows;
using Prism.Events;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Dialogs;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.Projects.Operations;
using Selsatia.Sollemex.Core.Ui.Interfaces.Service;
using Selsatia.Sollemex.Core.Ui.Properties;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Mvvm;

namespace Selsatia.Sollemex.Core.Ui.Project
{
    public class CreateNewProjectViewModel : NotifyBindableBase, INewPassword, INotifyDataErrorInfo
    {
        private readonly IProjectOperations projectOperations;
        private readonly IEventAggregator eventAggregator;
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly IViewController viewController;
        /// <summary>
        /// Maps property names to their messages. HasErrors is true while any key is present, so
        /// clearing an error means removing its key, not emptying its list.
        /// </summary>
        private readonly IDictionary<string, IList<string>> errors = new Dictionary<string, IList<string>>();
        private readonly Func<IProjectModel, IProjectViewModel> viewModelFactory;
        private readonly IProjectScopeService projectScopeService;
        private string newProjectName;
        private IProjectViewModel newProject;
        private bool isCheckedLocalCreating = true;
        private readonly IProjectValidator validator;

        public CreateNewProjectViewModel(IProjectOperations projectOperations,
                                          IEventAggregator eventAggregator,
                                          ICurrentProjectProvider projectProvider,
                                          IViewController viewController,
                                          Func<IProjectModel, IProjectViewModel> viewModelFactory,
                                          IProjectScopeService projectScopeService,
                                          IProjectValidator validator)
        {
            this.projectOperations = projectOperations;
            this.eventAggregator = eventAggregator;
            this.currentProjectProvider = projectProvider;
            this.viewController = viewController;
            this.viewModelFactory = viewModelFactory;
            // The lambda reads NewProjectName, ProjectType and NewEnteredPassword when the command
            // runs, so it uses whatever values the bindings last set.
            this.CreateProjectCommand = new RelayCommand(param => this.CreateProject(this.NewProjectName, this.ProjectType, NewEnteredPassword), param => this.CanCreateNewProject());
            this.projectScopeService = projectScopeService;
            this.validator = validator;

            // With no validator the name starts as null, so CanCreateNewProject returns false
            // until a name is entered.
            this.newProjectName = this.validator?.CreateUniqueProjectName();
        }

        #region Public Properties

        public static Visibility IsDebug => Visibility.Collapsed;

        public RelayCommand CreateProjectCommand { get; }

        public bool IsCheckedLocalCreating
        {
            get { return this.isCheckedLocalCreating; }
            set { this.isCheckedLocalCreating = value; }
        }

        public string NewProjectName
        {
            get
            {
                return this.newProjectName;
            }
            set
            {
                this.newProjectName = value;
                this.RaisePropertyChanged(nameof(this.NewProjectName));
            }
        }

        public string ChangePasswordAdvice => string.Empty;

        public ProjectType ProjectType
        {
            get
            {
                return this.Get<ProjectType>();
            }
            set
            {
                this.Set(value);
            }
        }

        #endregion

        #region INotifyDataErrorInfo members

        public event System.EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        public bool HasErrors => this.errors.Any();

        /// <summary>
        /// Yields the stored messages for the property, and nothing for null or unknown names.
        /// </summary>
        public IEnumerable GetErrors(string propertyName)
        {
            if ((propertyName != null) && this.errors.ContainsKey(propertyName))
            {
                foreach (var error in this.errors[propertyName])
                {
                    yield return error;
                }
            }
        }

        protected virtual void OnErrorsChanged(DataErrorsChangedEventArgs e)
        {
            this.ErrorsChanged?.Invoke(this, e);
        }

        #endregion

        #region Private Methods

        public void ProjectsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Keeps only the first added item. CreateProject later assigns this field from the
            // factory result, replacing whatever was stored here.
            this.newProject = (IProjectViewModel)e.NewItems[0];
        }

        private bool CanCreateNewProject()
        {
           // Whitespace-only names count as blank, so a name of "  " keeps the command disabled
           // even when PasswordConsistent is true.
           return !string.IsNullOrWhiteSpace(this.NewProjectName) && this.PasswordConsistent;
        }

        private void CreateProject(string name, ProjectType projectType, string password)
        {
            // The current project is closed before creation is attempted, so it stays closed even
            // if Create returns null or the factory yields null.
            this.currentProjectProvider?.CloseProject();

            // The requested name is passed through the validator again so it cannot clash with an
            // existing project. Only SyriTro sets the boolean flag; all other types pass
            // false.
            var model = this.projectOperations.Create(validator.CreateUniqueProjectName(name), projectType == ProjectType.SyriTro, password: password);
            // If the factory is null or returns null, the block below is skipped and no event,
            // navigation or window change happens.
            this.newProject = this.viewModelFactory?.Invoke(model);

            if ((model != null) && (this.newProject != null))
            {
                // The event carries the inner Id of the new project's Id, or null when that Id is
                // null.
                this.eventAggregator.GetEvent<AddUserProjectEvent>().Publish(new AddUserProjectEventArgs(this.newProject.Id?.Id));

                this.NewProjectName = Resources.Resources.DefaultTextNewProject;

                // Opening the project comes before closing this window, and scopes are enabled
                // last, using the type chosen in the form and the created model.
                this.newProject.OpenViewCommand.Execute(null);
                this.viewController.CloseCreateNewProjectWindow();
                this.projectScopeService.EnableProjectScopes(projectType, model);
            }
        }

        #endregion
        public bool PasswordConsistent
        {
            get
            {
                return Get<bool>();
            }
            set
            {
                this.Set(value);
                // Both helpers receive "PasswordConsistent" through CallerMemberName. Clearing
                // must come first because Validate uses Dictionary.Add, which throws if the key
                // already exists.
                this.ClearErrors();
                this.Validate();
                this.RaisePropertyChanged(nameof(this.CanCreateNewProject));
            }
        }

        #region INamePassword derived

        public string NewEnteredPassword
        {
            get { return this.Get<string>(); }
            set { this.Set(value); }
        }
   
        public string SecurityInfoHint => Resources.Resources.SecurityInfoHint;
        #endregion

        #region Data Validation

        private void Validate([CallerMemberName] string propertyName = null)
        {
            // Only PasswordConsistent is validated; any other property name adds no error.
            if (propertyName == nameof(this.PasswordConsistent))
            {
                if (!this.PasswordConsistent)
                {
                    // Example: setting PasswordConsistent to false stores this one message and
                    // raises ErrorsChanged. Setting it to true later removes the key, so HasErrors
                    // becomes false again, since this is the only key ever added.
                    this.errors.Add(propertyName, new[] { "Passwords do not match" });
                    this.OnErrorsChanged(propertyName);
                }
            }
        }

        private void ClearErrors([CallerMemberName] string propertyName = null)
        {
            // ErrorsChanged is raised only when an entry was actually removed, so clearing a key
            // that is not present stays silent.
            if (!string.IsNullOrEmpty(propertyName) && this.errors.ContainsKey(propertyName))
            {
                this.errors.Remove(propertyName);
                this.OnErrorsChanged(propertyName);
            }
        }

        private void OnErrorsChanged(string propertyName)
        {
            this.OnErrorsChanged(new DataErrorsChangedEventArgs(propertyName));
        }
        #endregion
    }
}
