/*
 * Decides asynchronously whether usage statistics for a device should be forwarded.
 */
using System.Threading.Tasks;
namespace Selsatia.Sollemex.Core.UsageStatistics.Interfaces
{
    internal interface IUsageStatisticsFeature
    {
        Task<bool> ShouldForwardUsageStatistics(string deviceId);
    }
}
