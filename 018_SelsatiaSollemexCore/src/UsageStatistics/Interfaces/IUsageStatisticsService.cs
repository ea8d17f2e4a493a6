/*
 * Sends usage statistics for a device asynchronously.
 */
using System.Threading.Tasks;
namespace Selsatia.Sollemex.Core.UsageStatistics.Interfaces
{
    internal interface IUsageStatisticsService
    {
        Task Send(string deviceId);
    }
}
