/*
 * Imports a project file while a processing dialog is shown, then reports the outcome. Execute
 * runs the import through the dialog service with a new processing view model.
 * ShowImportResultAndNavigateToWorkbenchView then shows a success message and navigates to the
 * user projects view, opens the install dialog for a version problem, or shows a failure message
 * unless the import was cancelled.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Dialogs;
using Selsatia.Sollemex.Core.Contracts.Exceptions;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.Projects.Operations;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

namespace Selsatia.Sollemex.Core.Project.Operations
{
    public class ProjectImportOperation : IProjectImportOperation
    {
        private readonly IProjectImportService projectImportService;
        private readonly IAsyncResultNotifier asyncResultNotifier;
        private readonly INavigationRequestPerformer navigationRequestPerformer;
        private readonly IInstallObvobexVersionDialog installObvobexWithVersionDialog;
        private readonly IDialogService dialogService;
        /// <summary>
        /// Holds the import-specific view model factory from the constructor; assigning it to this
        /// field works through delegate covariance.
        /// </summary>
        private readonly Func<IProcessingViewModel> processingViewModelCreator;

        public ProjectImportOperation(
            IProjectImportService projectImportService,
            IAsyncResultNotifier asyncResultNotifier,
            INavigationRequestPerformer navigationRequestPerformer,
            IInstallObvobexVersionDialog installObvobexWithVersionDialog,
            IDialogService dialogService,
            Func<IProjectImportProcessingViewModel> processingViewModelCreator)
        {
            this.projectImportService = projectImportService;
            this.asyncResultNotifier = asyncResultNotifier;
            this.navigationRequestPerformer = navigationRequestPerformer;
            this.installObvobexWithVersionDialog = installObvobexWithVersionDialog;
            this.dialogService = dialogService;
            this.processingViewModelCreator = processingViewModelCreator;
        }

        public async Task<IProjectImportResult> Execute(FileStream fileStream, string projectNameSuffix = null, bool getActiveProject = false, string deviceId = null)
        {
            // ConfigureAwait(true) resumes on the caller's synchronization context, so the
            // notifications and navigation that follow run there too.
            var projectImportResult = await dialogService.ShowProcessDialogAsync(
                    processingViewModelCreator(),
                    () => ImportProject(fileStream, projectNameSuffix, getActiveProject, deviceId))
                .ConfigureAwait(true);

            await ShowImportResultAndNavigateToWorkbenchView(projectImportResult).ConfigureAwait(true);
            return projectImportResult;
        }

        public async Task ShowImportResultAndNavigateToWorkbenchView(IProjectImportResult projectImportResult)
        {
            // A null result counts as success here, just like a result without an exception.
            if (projectImportResult?.Exception == null)
            {
                asyncResultNotifier.NotifyFirmwareUpdateDialog(Selsatia.Sollemex.Resources.Resources.ProjectImportSucceededText, InfoMessageEventLevel.OK);
                navigationRequestPerformer.PerformNavigation(ViewNames.UserProjects, "MiddleRegion");
            }
            else
            {
                // The innermost exception is inspected, so a version exception wrapped in other
                // exceptions is still recognized.
                var importEx = projectImportResult.Exception.GetMostInnerException();

                if (importEx is ProjectImportVersionException versionException)
                {
                    // The dialog receives the project version carried by the exception, or null
                    // when it has none.
                    installObvobexWithVersionDialog.SetProjectVersion(versionException?.ProjectVersion?.Version);
                    await installObvobexWithVersionDialog.ShowDialogAsync().ConfigureAwait(false);
                }
                else if (!projectImportResult.Canceled)
                {
                    // Shown only when the import was not cancelled; a cancelled import ends
                    // silently.
                    asyncResultNotifier.NotifyFirmwareUpdateDialog(Selsatia.Sollemex.Resources.Resources.ProjectImportFailedText, InfoMessageEventLevel.ERROR);
                }
            }
        }

        private async Task<IProjectImportResult> ImportProject(FileStream fileStream, string projectNameSuffix, bool getActiveProject, string deviceId)
        {
            // Uses the stream's file name as the source description, or null when no stream is
            // given; getActiveProject and deviceId are passed to the import service unchanged.
            return await projectImportService.Import(fileStream, false, fileStream?.Name, projectNameSuffix, true, false, getActiveProject, deviceId).ConfigureAwait(false);
        }
    }
}
