/*
 * Checks a device by id asynchronously and reports one of three states, whose numeric values are
 * set explicitly.
 */
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Core.Ui.DataPoints.ViewModels.ProjectDeviceStatus
{
    public interface IProjectDeviceStatusService
    {
        Task<ProjectDeviceState> Check(string deviceId);
    }

    public enum ProjectDeviceState
    {
        ProjectNotUpToDate = 0,
        DeviceUnavailable = 1,
        Ok = 2,
    }
}
