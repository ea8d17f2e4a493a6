/*
 * Accepts usage statistics as a create request on a background execution context. The body is read
 * into a string and handed, with the deviceid query value, to the usage statistics service without
 * waiting for the result. The response is an empty IUsageStatisticsService element with status
 * 200, both when the data was passed on and when the body was not binary. Read, update and delete
 * throw NotSupportedException.
 */
namespace Selsatia.Service.HostManager.UsageStatistics
{
    using System.IO;
    using System.Threading.Tasks;
    using System.Xml.Linq;

    using log4net;

    using BaseSystem.Helper;

    using Selsatia.Service.Configuration.DataObject;
    using Selsatia.Service.Configuration.Handler;
    using Selsatia.Service.Configuration.Handler.Request;
    using Selsatia.Service.Configuration.Handler.Request.Parser;
    using Selsatia.Service.Configuration.Handler.Result;

    public class UsageStatisticsHandler : IUsageStatisticsHandler
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(UsageStatisticsUploadService));
        private readonly IUsageStatisticsService usageStatisticsService;

        public UsageStatisticsHandler(IUsageStatisticsService usageStatisticsService)
        {
            this.usageStatisticsService = usageStatisticsService;
        }

        public ExecutionContext ExecutionThread => ExecutionContext.Background;

        /// <summary>
        /// A new parser is created on every access. It accepts any request and returns an empty
        /// parameter.
        /// </summary>
        public IRequestParser Parser => new UsageStatisticsParser();

        public HandlerResult Create(IHttpRequest httpRequest, IDataObject dataObject, IRequestParameter parameter = null)
        {
            if (dataObject is BinaryDataObject dataObj)
            {
                var deviceId = httpRequest.Query.GetValue("deviceid");

                // The body is read fully before the task starts, so the background work needs only
                // the string and not the stream, which the reader disposes.
                using (var re = new StreamReader(dataObj.Content))
                {
                    var content = re.ReadToEnd();

                    Log.Debug($"Triggering Post in UsageStatisticsService with DeviceID {deviceId}...");
                    // The task is not awaited, so neither storage nor upload results reach the
                    // HTTP response.
                    Task.Run(async () => await this.usageStatisticsService.Post(deviceId, content)).ConfigureAwait(false);
                }
            }

            return new HandlerResult(new XElement("IUsageStatisticsService").ToString(), 200);
        }

        public HandlerResult Delete(IHttpRequest httpRequest, IRequestParameter parameter = null)
        {
            throw new System.NotSupportedException();
        }

        public HandlerResult Read(IHttpRequest httpRequest, IRequestParameter parameter = null)
        {
            throw new System.NotSupportedException();
        }

        public HandlerResult Update(IHttpRequest httpRequest, IDataObject dataObject, IRequestParameter parameter = null)
        {
            throw new System.NotSupportedException();
        }
    }
}
