/*
 * Progress screen shown while a terminal import runs. The constructor fixes the view name, header
 * text and indicator text from resources, then loads its content view by name.
 */
using Autofac;
using Selsatia.Sollemex.Core.Contracts.Projects;

namespace Selsatia.Sollemex.Core.Project.ViewModels
{
    public class TerminalImportProcessingViewModel : ProjectCreationProcessingViewModelBase, ITerminalImportProcessingViewModel
    {
        public TerminalImportProcessingViewModel(IComponentContext container)
            : base(container)
        {
            ViewName = "ProcessingView";
            HeaderText = TerminalProjectConverterResource.ImportTerminalProcessingHeaderText;
            ProcessIndicatorText = TerminalProjectConverterResource.ImportTerminalProcessingIndicatorText;
            
            GetContentView("TerminalImportProcessingView");
        }

        /// <summary>
        /// Explicit implementation forwards to the base class property of the same name.
        /// </summary>
        IProjectTileDummyViewModel ITerminalImportProcessingViewModel.ProjectTileDummyViewModel => ProjectTileDummyViewModel;
    }
}
