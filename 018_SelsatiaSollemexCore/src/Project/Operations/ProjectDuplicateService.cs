/*
 * Duplicates a project by exporting it to a stream and importing that stream again. When the copy
 * is meant as a new project, personal data and secrets are erased from the exported package before
 * the import. A successful copy is logged; a failed copy that was not cancelled raises an error
 * notification and logs the exception.
 */
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.Projects.Export;
using Selsatia.Sollemex.Core.Contracts.Projects.Operations;
using Selsatia.Sollemex.Core.Export.SensibleDataEraser.Interfaces;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Logging;
using log4net;

namespace Selsatia.Sollemex.Core.Project.Operations
{
    public class ProjectDuplicateService : IProjectDuplicateService
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ProjectDuplicateService));
        private readonly IProjectImportService importService;
        private readonly IProjectExportService exportService;
        private readonly IAsyncResultNotifier asyncResultNotifier;
        private readonly IEraserServiceFactory eraserServiceFactory;

        public ProjectDuplicateService(
            IProjectImportService importService,
            IProjectExportService exportService,
            IAsyncResultNotifier asyncResultNotifier,
            IEraserServiceFactory eraserServiceFactory)
        {
            this.importService = importService;
            this.exportService = exportService;
            this.asyncResultNotifier = asyncResultNotifier;
            this.eraserServiceFactory = eraserServiceFactory;
        }

        public async Task<IProjectImportResult> Execute(IProjectModel projectModel, bool updateDevice = false, bool duplicateAsNew = false)
        {
            var exportStream = await exportService.ExportStreamAsync(projectModel).ConfigureAwait(false);

            // CreateForPersonalAndSecrets may return null, in which case nothing is erased and the
            // package is imported unchanged.
            if (duplicateAsNew)
            {
                // evoke the purge of secrets on the package if we create a new project!
                eraserServiceFactory
                    .CreateForPersonalAndSecrets()
                    ?.Erase(exportStream);
            }

            // The import receives the same updateDevice and duplicateAsNew flags, plus a
            // description that names the source project.
            var result = await importService.Import(
                    exportStream.GetStream(),
                    true,
                    string.Format("Project export stream from {0}", projectModel),
                    null,
                    updateDevice,
                    duplicateAsNew).ConfigureAwait(false);

            // A null result also takes this branch and is logged as a successful copy.
            if (result?.Exception == null)
            {
                Log.InfoFormat("Project copied [{0}]", projectModel.EntityName);
            }
            else if (result == null || !result.Canceled)
            {
                // Only results that carry an exception reach here; cancelled imports are neither
                // notified nor logged.
                asyncResultNotifier.Notify(Selsatia.Sollemex.Resources.Resources.ProjectExportFailedText, InfoMessageEventLevel.ERROR);

                Log.Error("Export of '" + projectModel.EntityName + "' during duplicated failed", result.Exception);
            }

            // Returns the import result as it is, including one that carries an exception, so
            // callers must check it themselves.
            return await Task.FromResult(result).ConfigureAwait(false);
        }
    }
}
