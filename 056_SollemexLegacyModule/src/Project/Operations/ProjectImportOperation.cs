/*
 * Imports a project file from a given path through the project import service and then tells the
 * user how it went. On success it posts a success notice and navigates the middle region to the
 * user's project list. On a ProjectImportException it posts an error notice and does not navigate.
 * Exceptions of any other type are not caught here and pass to the awaiting caller.
 */
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Import;
using Selsatia.Sollemex.Core.Interfaces.Import;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Infrastructure;
using Sollemex.LegacyModule.Properties;
using System.Threading.Tasks;

namespace Sollemex.LegacyModule.Project.Operations
{
    public class ProjectImportOperation : IProjectImportOperation
    {
        private readonly IProjectImportService projectImport;
        private readonly IAsyncResultNotifier asyncResultNotifier;
        private readonly INavigationRequestPerformer navigationRequestPerformer;

        public ProjectImportOperation(IProjectImportService projectImport, IAsyncResultNotifier asyncResultNotifier, INavigationRequestPerformer navigationRequestPerformer)
        {
            this.projectImport = projectImport;
            this.asyncResultNotifier = asyncResultNotifier;
            this.navigationRequestPerformer = navigationRequestPerformer;
        }

        public async Task Execute(string sourcePath)
        {
            try
            {
                // The busy cursor covers only the awaited import; the using block closes before
                // the notice and the navigation run.
                using (MouseCursor.Create())
                {
                    var projectImportParameter = new ProjectImportParameter { FilePath = sourcePath };
                    await this.projectImport.Import(projectImportParameter);
                }

                // Runs only when Import completed without throwing, so a failed import can never
                // lead to the success notice or the navigation.
                this.asyncResultNotifier.Notify(Resources.ProjectImportSucceededText, InfoMessageEventLevel.Success);
                this.navigationRequestPerformer.PerformNavigation("UserProjects", "MiddleRegion", null, true);
            }
            catch (ProjectImportException)
            {
                // Sets the WPF cursor override back to none, so the normal cursor shows while the
                // error notice is displayed.
                System.Windows.Input.Mouse.OverrideCursor = null;
                this.asyncResultNotifier.Notify(Resources.ProjectImportFailedText, InfoMessageEventLevel.Error);
            }
        }
    }
}
