/*
 * Sets up the processing view model for a file import. The header and progress indicator texts
 * come from the terminal resources when the import context is Terminal, and from the template
 * resources otherwise. The constructor then loads the content view, and the interface re-exposes
 * the tile dummy view model from the base class.
 */
using Autofac;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Project.ProjectConverter;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;

namespace Selsatia.Sollemex.Core.Project.ViewModels
{
    public class FileImportProcessingViewModel : ProjectCreationProcessingViewModelBase, IFileImportProcessingViewModel
    {
        public FileImportProcessingViewModel(FileImportContext importContext,IComponentContext container)
            : base(container)
        {
            ViewName = "ProcessingView";
            // Every context other than Terminal gets the template texts, both here and for the
            // indicator below.
            HeaderText = importContext == FileImportContext.Terminal
                ? TerminalProjectConverterResource.ImportTerminalProcessingHeaderText
                : ProjectCreationReportResource.ImportTemplateProcessingHeaderText;

            ProcessIndicatorText = importContext == FileImportContext.Terminal
                ? TerminalProjectConverterResource.ImportTerminalProcessingIndicatorText
                : ProjectCreationReportResource.ImportTemplateProcessingIndicatorText;

            GetContentView("FileImportProcessingView");
        }

        IProjectTileDummyViewModel IFileImportProcessingViewModel.ProjectTileDummyViewModel => this.ProjectTileDummyViewModel;
    }
}
