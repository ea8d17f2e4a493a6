/*
 * Fetches a project from a device over a pooled connection and imports it. GetProject runs a
 * caller-supplied function on the pool's connection for a device id. On Success, the private
 * ImportProject writes the zip stream to a temporary file, passes it to the project import
 * service, and deletes the file afterwards. The model overload also records the outcome as the
 * model's status.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.Interfaces;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Logging;
using log4net;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate
{
    public class ProjectDeviceService : IProjectDeviceService
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ProjectDeviceService));
        private readonly IFileService fileService;
        private readonly IImportedProjectFactory importedProjectFactory;
        private readonly IStatefulConnectionPool connectionPool;
        private readonly IProjectImportService projectImport;

        public ProjectDeviceService(IFileService fileService, IImportedProjectFactory importedProjectFactory, IStatefulConnectionPool connectionPool, IProjectImportService projectImport)
        {
            this.fileService = fileService;
            this.importedProjectFactory = importedProjectFactory;
            this.connectionPool = connectionPool;
            this.projectImport = projectImport;
        }

        /// <summary>
        /// Returns null without touching the model while the model's progress is running, so an
        /// import can't start during an update. The connection is chosen by model.DeviceId.
        /// </summary>
        public async Task<IProjectImportResult> ImportProject(Func<IStatefulDeviceConnection, IImportedProject> getProjectFromConnection, IFirmwareUpdateItemModel model, bool getActiveProject = false, string deviceId = null)
        {
            if (model.Progress is null || !model.Progress.IsRunning)
            {
                IImportedProject loadResult = GetProject(getProjectFromConnection, model.DeviceId);
                IProjectImportResult result = null;
                if (loadResult.ImportStatus == ImportedProjectStatus.Success)
                    result = await ImportProject(loadResult.ProjectZipStream, loadResult.NameSuffix, getActiveProject, deviceId).ConfigureAwait(false);

                // An import exception is reduced to its innermost exception. Otherwise the load
                // status is stored: Success after a clean import, or the device's failure status
                // when nothing was imported and result is null.
                model.Status = result?.Exception != null ? new FirmwareUpdateStatus(result.Exception.GetMostInnerException()) : new FirmwareUpdateStatus(loadResult.ImportStatus);
                return result;
            }

            return null;
        }

        /// <summary>
        /// When loading fails, this returns a completed task holding null and records no status
        /// anywhere.
        /// </summary>
        public Task<IProjectImportResult> ImportProject(Func<IStatefulDeviceConnection, IImportedProject> getProjectFromConnection, bool getActiveProject = false, string deviceId = null)
        {
            IImportedProject result = GetProject(getProjectFromConnection, deviceId);
            if (result.ImportStatus == ImportedProjectStatus.Success)
            {
                return ImportProject(result.ProjectZipStream, result.NameSuffix, getActiveProject, deviceId);
            }

            return Task.FromResult<IProjectImportResult>(null);
        }

        private async Task<IProjectImportResult> ImportProject(Stream projectAsStream, string nameSuffix, bool getActiveProject, string deviceId)
        {
            // GetTempFileName creates an empty file and returns its full path. Path.Combine
            // returns an absolute second argument as is, so filePath is exactly that file.
            var filePath = Path.Combine(Path.GetTempPath(), Path.GetTempFileName());
            IProjectImportResult result;
            // The using closes the file stream before the delete below runs, so the file is no
            // longer held open when it is removed.
            using (FileStream projectAsFileStream = fileService.CreateFileStreamFrom(filePath, projectAsStream))
            {
                //in this case we don't need to pass the project password, the result should contain only the current project instead of the whole project set (regardless wether the input file had a password)
                result = await projectImport.Import(projectAsFileStream, false, projectAsFileStream?.Name, nameSuffix, true, false, getActiveProject, deviceId).ConfigureAwait(false);
            }

            if (fileService.FileExists(filePath))
            {
                fileService.FileDelete(filePath);
            }

            return result;
        }

        private IImportedProject GetProject(Func<IStatefulDeviceConnection, IImportedProject> getProjectFromConnection, string deviceId)
        {
            IImportedProject result = null;
            try
            {
                // A thrown exception is logged at debug level only, then handled the same way as
                // a connection that gave no result.
                result = getProjectFromConnection.Invoke(connectionPool.GetConnection(deviceId));
                // For a null result, actual is null, which doesn't equal Success, so that case
                // falls through to the error log like a failed status.
                ImportedProjectStatus expected = ImportedProjectStatus.Success;
                ImportedProjectStatus? actual = result?.ImportStatus;
                if (expected.Equals(actual))
                {
                    Log.InfoFormat("Project import executed [DeviceId={0}]] - project successfully uploaded.", deviceId);
                    return result;
                }
            }
            catch (Exception ex)
            {
                Log.Debug(ex.Message);
            }

            // Logged both for a non-success status and after a caught exception.
            Log.Error("Project import failed [DeviceId=" + deviceId + "]");
            // The device's own failure status (no project, connection failed, ...) is passed on;
            // without a result the failure is reported as None.
            return result ?? importedProjectFactory.CreateUnsuccessfulResult(ImportedProjectStatus.None);
        }
    }
}
