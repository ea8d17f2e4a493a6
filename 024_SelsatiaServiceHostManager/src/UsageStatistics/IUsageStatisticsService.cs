/*
 * Declares an asynchronous post of content for a device id, returning a boolean.
 */
using System.Threading.Tasks;

namespace Selsatia.Service.HostManager.UsageStatistics
{
    public interface IUsageStatisticsService
    {
        Task<bool> Post(string deviceId, string content);
    }
}
