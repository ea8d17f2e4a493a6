/*
 * Sets up the processing screen shown while a project is imported from a device. It sets a fixed
 * view name and the device-import header, then loads its own content view. The interface
 * re-exposes the base tile dummy view model.
 */
using Autofac;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

namespace Selsatia.Sollemex.Core.Project.ViewModels
{
    public class ProjectImportFromDeviceProcessingViewModel : ProjectCreationProcessingViewModelBase, IProjectImportFromDeviceProcessingViewModel
    {
        public ProjectImportFromDeviceProcessingViewModel(IComponentContext container)
            : base(container)
        {
            ViewName = "ProcessingView";
            HeaderText = Resources.Resources.ProjectImportFromDeviceHeader;

            // Unlike the other processing view models, this one loads a device-specific content
            // view.
            GetContentView("ImportFromDeviceProcessingView");
        }

        IProjectTileDummyViewModel IProjectImportFromDeviceProcessingViewModel.ProjectTileDummyViewModel => ProjectTileDummyViewModel;
    }
}
