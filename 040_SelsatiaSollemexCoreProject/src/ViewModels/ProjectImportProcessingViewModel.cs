/*
 * Sets up the processing screen for a project import with the project import header. It reuses the
 * content view name of the file import processing view model, and the interface re-exposes the
 * base tile dummy view model.
 */
using Autofac;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

namespace Selsatia.Sollemex.Core.Project.ViewModels
{
    public class ProjectImportProcessingViewModel : ProjectCreationProcessingViewModelBase ,IProjectImportProcessingViewModel
    {
        public ProjectImportProcessingViewModel(IComponentContext container)
            : base(container)
        {
            ViewName = "ProcessingView";
            HeaderText = Resources.Resources.ProjectImportHeader;

            GetContentView("FileImportProcessingView");
        }

        IProjectTileDummyViewModel IProjectImportProcessingViewModel.ProjectTileDummyViewModel => ProjectTileDummyViewModel;
    }
}
