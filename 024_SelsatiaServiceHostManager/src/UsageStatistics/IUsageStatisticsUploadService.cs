/*
 * Declares an asynchronous upload of string data, reporting its outcome as a boolean.
 */
using System.Threading.Tasks;

namespace Selsatia.Service.HostManager.UsageStatistics
{
    public interface IUsageStatisticsUploadService
    {
        Task<bool> Upload(string data);
    }
}
