/*
 * Recognizes application events sent by the usage statistics client and turns them into a usage
 * statistics event holding the request id and the raw response XML.
 */
using System.Xml.Linq;
using System.Xml.XPath;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Events;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;

namespace Selsatia.Sollemex.Core.GdsApi.Events.Parsers
{
    internal class GdsApplicationEventParserV1 : GdsEventParserBaseV1
    {
        protected override string EventType { get; } = "application";

        public override bool CanParse(XDocument @event)
        {
            // Both checks must pass: the event type must be "application", and /event/application
            // must equal "UsageStatisticsClient" exactly, case included.
            return base.CanParse(@event) && CanParseApplicationEvent(@event);
        }

        public override IGdsEvent Parse(XDocument @event)
        {
            // Data keeps the whole response element as XML text, including its own tags, rather
            // than only its inner text.
            return new GdsApplicationEventUsageStatistic
            {
                RequestId = @event.XPathSelectElement("/event/message/requestId").Value,
                Data = @event.XPathSelectElement("/event/message/response").ToString()
            };
        }

        private bool CanParseApplicationEvent(XDocument @event)
        {
            return (@event.XPathSelectElement("/event/application")?.Value) == "UsageStatisticsClient";
        }

        private class GdsApplicationEventBase : GdsEventBase, IGdsApplicationEvent
        {
            public string RequestId { get; set; }

            public bool HasError { get; }

            /// <summary>
            /// The nested ToString calls chain outward, giving "GdsApplicationEventUsageStatistic
            /// Data:..., RequestId:..., " followed by the base event text.
            /// </summary>
            public override string ToString()
            {
                return "RequestId:" + RequestId + ", " + base.ToString();
            }
        }

        private class GdsApplicationEventUsageStatistic : GdsApplicationEventBase, IGdsApplicationEventForGetUsageStatistics
        {
            public string Data { get; set; }

            public override string ToString()
            {
                return "GdsApplicationEventUsageStatistic Data:" + Data + ", " + base.ToString();
            }
        }
    }
}
