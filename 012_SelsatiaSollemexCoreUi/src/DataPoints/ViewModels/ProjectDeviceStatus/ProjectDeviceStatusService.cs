/*
 * Decides whether a device can be monitored against the open project. In order, it checks that the
 * device is paired, has been downloaded to, authorizes reading, reports the current project id,
 * and has a last download that matches the project's last change time. The first failing check
 * logs its reason and returns DeviceUnavailable or ProjectNotUpToDate.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.ChangeLog.Model;
using Selsatia.Sollemex.Universal.Logging;
using log4net;

namespace Selsatia.Sollemex.Core.Ui.DataPoints.ViewModels.ProjectDeviceStatus
{
    public class ProjectDeviceStatusService : IProjectDeviceStatusService
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ProjectDeviceStatusService));

        private readonly ILastChangedProjectModel lastChangedProjectModel;
        private readonly IStatefulConnectionPool connectionPool;
        private readonly ICurrentProjectProvider projectprovider;
        private readonly IDevicesCollectionProvider devicesCollectionProvider;

        public ProjectDeviceStatusService(
            ILastChangedProjectModel lastChangedProjectModel,
            IStatefulConnectionPool connectionPool,
            ICurrentProjectProvider projectprovider,
            IDevicesCollectionProvider devicesCollectionProvider)
        {
            this.devicesCollectionProvider = devicesCollectionProvider;
            this.lastChangedProjectModel = lastChangedProjectModel;
            this.connectionPool = connectionPool;
            this.projectprovider = projectprovider;
        }


        public async Task<ProjectDeviceState> Check(string deviceId)
        {
            // Device ids are compared with string ==, which is ordinal and case-sensitive. An
            // unpaired device is unavailable.
            var commissioningItem = devicesCollectionProvider
                .GetAllPairedDevices()
                .FirstOrDefault(pairedDevice => pairedDevice.DeviceId == deviceId);

            if (commissioningItem == null)
            {
                Log.Info($"DeviceUnavailable cause device with id ({deviceId}) not found");
                return ProjectDeviceState.DeviceUnavailable;
            }
            // A paired device that has never been downloaded to counts as out of date, not
            // unavailable.
            if (!commissioningItem.LastDownload.HasValue)
            {
                Log.Info($"ProjectNotUpToDate cause never executed download");
                return ProjectDeviceState.ProjectNotUpToDate;
            }
            var connection = connectionPool.GetConnection(deviceId);
            // With ConfigureAwait(false), continuations may run on a pool thread rather than in
            // the caller's context.
            var authorized = await connection.CheckAuthorizationAsync(true).ConfigureAwait(false);
            if (!authorized.AuthorizedAndReadable)
            {
                Log.Info($"DeviceUnavailable cause ({deviceId}) not authorized");
                return ProjectDeviceState.DeviceUnavailable;
            }
            var getDeviceConfiguration = await connection.GetDeviceConfigurationIpcAsync(false, true).ConfigureAwait(false);
            var projectId = this.projectprovider.GetCurrentOpenedProject().LogicalName;
            // A failed configuration read or a null Result makes the comparison false, so both
            // count as out of date. Equals is called on the local project id.
            if (!getDeviceConfiguration.Success || !projectId.Equals(getDeviceConfiguration.Result?.ProjectId))
            {
                Log.Info($"Project not up to date cause online project id ({getDeviceConfiguration.Result?.ProjectId}) and project id ({projectId}) of device ({deviceId}) do not match");
                return ProjectDeviceState.ProjectNotUpToDate;
            }

            // A LastChanged in year 1, the year of DateTime.MinValue, is treated as never set.
            if (lastChangedProjectModel.LastChanged.Year == DateTime.MinValue.Year)
            {
                Log.Info($"ProjectNotUpToDate cause lastChanged not properly set {this.lastChangedProjectModel.LastChanged}");
                return ProjectDeviceState.ProjectNotUpToDate;
            }
            // LastDownload is converted to local time and compared with LastChanged as stored, and
            // Duration makes the gap absolute. Example: a last change at 10:00:00 and a download
            // at 09:59:59 give 1 s, under the 2 s tolerance, so the result is Ok.
            TimeSpan delta = (this.lastChangedProjectModel.LastChanged - commissioningItem.LastDownload.Value.ToLocalTime()).Duration();
            if (delta < new TimeSpan(0, 0, 0, 2))
            {
                return ProjectDeviceState.Ok;
            }
            // Beyond the tolerance, only a download older than the last change is out of date.
            // Example: a download at 09:59:50 against a change at 10:00:00 is 10 s earlier, so
            // ProjectNotUpToDate. A download at 10:00:10 falls through to Ok.
            if (commissioningItem.LastDownload.Value.ToLocalTime() < lastChangedProjectModel.LastChanged)
            {    
                Log.Info($"Project not up to date cause project model last changed timestamp and commissioning item " 
                        +$"last download differs to much (Greater than two seconds): {delta}");
                return ProjectDeviceState.ProjectNotUpToDate;
            }
            return ProjectDeviceState.Ok;
        }
    }
}
