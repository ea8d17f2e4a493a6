/*
 * Holds the parsed parts of a changes-event request, namely the target URL, an optional start
 * timestamp and the client's triggers, all fixed when the object is built.
 */
namespace Selsatia.Service.Configuration.Handler.ChangesEvent.Parameter
{
    using System;
    using System.Collections.Generic;

    using Handler.Request.Parser;

    using BaseSystem.Url;

    public class ChangesEventRequestParameter : IRequestParameter
    {
        public ChangesEventRequestParameter(RestUri url, DateTime? startTimestamp, IEnumerable<EventTrigger> triggers)
        {
            if (url == null)
            {
                throw new ArgumentNullException("url");
            }
            if (triggers == null)
            {
                throw new ArgumentNullException("triggers");
            }
            this.Url = url;
            this.StartTimestamp = startTimestamp;
            this.Triggers = triggers;
        }

        public RestUri Url { get; private set; }

        /// <summary>
        /// Null means no start time was sent, so ChangesEventHandler skips the buffer lookup and
        /// suspends the request straight away.
        /// </summary>
        public DateTime? StartTimestamp { get; private set; }

        public IEnumerable<EventTrigger> Triggers { get; private set; }
    }
}
