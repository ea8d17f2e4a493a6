/*
 * View model for exporting a project: it lists the projects of the first service in the
 * collection, holds the user's selection and exposes a command that runs the selected project's
 * own export command.
 */
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.Universal;
using Sollemex.LegacyModule.Contracts;
using Sollemex.LegacyModule.Contracts.Project;
using Microsoft.Practices.Prism.ViewModel;

namespace Sollemex.LegacyModule.Project.ViewModel
{
    public class ExportProjectViewModel : NotificationObject
    {
        private IServiceViewModel service;
        private IProjectViewModel selectedProject;

        public ExportProjectViewModel(IServiceViewModelCollection services)
        {
            // First throws if the collection holds no service.
            service = services.First();
        }

        public IDynamicViewModelCollection<IProjectViewModel> Projects => service.Projects;

        public IProjectViewModel SelectedProject
        {
            get { return selectedProject; }
            set
            {
                selectedProject = value;
                this.RaisePropertyChanged(()=>SelectedProject);
            }
        }

        public RelayCommand ExportProject
        {
            get
            {
                // Each read of the property builds a new command; with nothing selected, running
                // it does nothing.
                return new RelayCommand(param =>
                {
                    DoExportProject();
                }, false);
            }
        }

        private void DoExportProject()
        {
            selectedProject?.ExportCommand.Execute(null);
        }
    }
}
