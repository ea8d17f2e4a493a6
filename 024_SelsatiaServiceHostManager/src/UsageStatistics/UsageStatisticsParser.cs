namespace Selsatia.Service.HostManager.UsageStatistics
{
    using Selsatia.Service.Configuration.DataObject;
    using Selsatia.Service.Configuration.Handler.Request;
    using Selsatia.Service.Configuration.Handler.Request.Parser;

    /// <summary>
    /// Accepts every request and yields an empty parameter.
    /// </summary>
    internal class UsageStatisticsParser : IRequestParser
    {
        /// <summary>
        /// Returns an empty parameter because the request isn´t meant to be parsed
        /// </summary>
        public IRequestParameter Parse(IHttpRequest httpRequest, IDataObject body)
        {
            return new UsageStatisticsParameter();
        }

        public bool CanParse(IHttpRequest httpRequest, IDataObject body)
        {
            // Always true, so this parser never rejects a request.
            return true;
        }
    }
}
