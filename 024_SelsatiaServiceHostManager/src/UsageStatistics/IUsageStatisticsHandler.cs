namespace Selsatia.Service.HostManager.UsageStatistics
{
    using Selsatia.Service.Configuration.Handler;

    /// <summary>
    ///     Handles posted usage statistics.
    /// </summary>
    public interface IUsageStatisticsHandler : IHandler
    {
    }
}
