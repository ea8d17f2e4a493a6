/*
 * Wraps a non-empty string identifier. FromGuid creates a new random one, which the event
 * factories use for each event they create.
 */
namespace Selsatia.Service.Configuration.Event.Extended
{
    using System;

    public class EventId : IEventId
    {
        public EventId(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentException("value is null");
            }

            this.Value = value;
        }

        public string Value { get; protected set; }

        public static IEventId FromGuid()
        {
            return new EventId(Guid.NewGuid().ToString());
        }
    }
}
