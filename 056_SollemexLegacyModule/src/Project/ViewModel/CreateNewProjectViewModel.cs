using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Interfaces.Operations;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces;
using Sollemex.LegacyModule.Contracts;
using Sollemex.LegacyModule.Contracts.Properties;
using Microsoft.Practices.Prism.Events;

namespace Sollemex.LegacyModule.Project.ViewModel
{
    public class CreateNewProjectViewModel : INotifyPropertyChanged
    {
        #region Fields

        private readonly IServiceViewModelCollection serviceViewModelCollection;
        private readonly IProjectOperations projectOperations;
        private readonly INavigationRequestPerformer navigationRequestPerformer;
        private readonly IEventAggregator eventAggregator;
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly IViewController viewController;

        private IServiceViewModel selectedService;
        private ProjectViewModel newProject;
        private string newProjectName = Resources.DefaultTextNewProject;
        private bool isCheckedLocalCreating = true;

        #endregion

        #region Constructors

        public CreateNewProjectViewModel(IServiceViewModelCollection serviceViewModelCollection,
                                         IProjectOperations projectOperations,
                                         INavigationRequestPerformer navigationRequestPerformer,
                                         IEventAggregator eventAggregator,
                                         ICurrentProjectProvider projectProvider,
                                         IViewController viewController)
        {
            this.navigationRequestPerformer = navigationRequestPerformer;
            this.projectOperations = projectOperations;
            this.serviceViewModelCollection = serviceViewModelCollection;
            this.eventAggregator = eventAggregator;
            currentProjectProvider = projectProvider;
            this.viewController = viewController;
        }

        #endregion

        #region Properties

        public static Visibility IsDebug
        {
            get
            {
                #if DEBUG
                    return Visibility.Visible;
                #endif
                return Visibility.Collapsed;
            }
            
        }

        public IServiceViewModelCollection ServiceCollection
        {
            get { return serviceViewModelCollection; }
        }

        public IServiceViewModel SelectedService
        {
            get
            { 
                if (selectedService == null)
                {
                    var localhost = new Uri(Selsatia.Sollemex.Universal.Properties.Settings.Default.Localhost, UriKind.RelativeOrAbsolute);
                    selectedService = ServiceCollection[localhost];
                }

                return selectedService;
            }
            set
            {
                selectedService = value;
            }
        }

        public RelayCommand CreateProjectCommand
        {
            get { return new RelayCommand(param => CreateProject(NewProjectName), param => CanCreateNewProject(), false); }
        }

        public bool IsCheckedLocalCreating
        {
            get
            {
                return isCheckedLocalCreating;
            }
            set
            {
                if(isCheckedLocalCreating == false && value == true)
                {
                    ResetViewProperties();
                }
                isCheckedLocalCreating = value;
            }
        }

        public IServiceViewModelCollection Services
        {
            get { return serviceViewModelCollection; }
        }

        public string NewProjectName
        {
            get { return newProjectName; }
            set
            {
                newProjectName = value;
                OnPropertyChanged(new PropertyChangedEventArgs("NewProjectName"));
            }
        }

        #endregion

        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public void ProjectsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // assimilate project, which is in model.
            newProject = (ProjectViewModel)e.NewItems[0];
            selectedService.Projects.CollectionChanged -= ProjectsCollectionChanged;
        }
        #endregion

        #region Methods

        private bool CanCreateNewProject()
        {
            return NewProjectName != string.Empty && NewProjectName.Trim() != string.Empty;
        }

        private void CreateProject(string name)
        {
            currentProjectProvider.CloseProject();
            SelectedService.Projects.CollectionChanged += ProjectsCollectionChanged;
               
            IDynamicModel newProject = projectOperations.Create(name);
            if (newProject != null)
            {
                eventAggregator.GetEvent<AddUserProjectEvent>().Publish(new AddUserProjectEventArgs(this.newProject, SelectedService));
                currentProjectProvider.OpenProject(newProject);
                NewProjectName = Resources.DefaultTextNewProject;
                viewController.CloseCreateNewProjectWindow();
                navigationRequestPerformer.PerformNavigation("OpenedProject", 
                                                             "MiddleRegion", 
                                                             newProject.Id,
                                                             false);
            }
        }

        private void ResetViewProperties()
        {
            SelectedService = null;
        }
        #endregion
    }
}
