/*
 * Request parameter with a URL and a private stream. Both are get-only and have no initializer, so
 * both stay null.
 */
namespace Selsatia.Service.HostManager.UsageStatistics
{
    using System.IO;

    using BaseSystem.Url;

    using Selsatia.Service.Configuration.Handler.Request.Parser;

    public class UsageStatisticsParameter : IRequestParameter
    {
        public RestUri Url { get; }

        private Stream Content { get; }
    }
}
