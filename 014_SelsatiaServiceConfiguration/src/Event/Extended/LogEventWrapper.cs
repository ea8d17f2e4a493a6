/*
 * Wraps a deferred change event and forwards every member to it. On Dispose it first writes a
 * debug log of the processed events about to be fired, then lets the wrapped event dispatch them.
 */
namespace Selsatia.Service.Configuration.Event.Extended
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Selsatia.BaseSystem.ExtensionMethods;
    using Selsatia.BaseSystem.Url;
    using Selsatia.Service.Configuration.Event.Args;
    using log4net;

    public class LogEventWrapper : IDeferredEvent<ResourceChangedEventArgs>
    {
        private readonly IDeferredEvent<ResourceChangedEventArgs> wrappingEvent;

        public LogEventWrapper(IDeferredEvent<ResourceChangedEventArgs> wrappingEvent)
        {
            if (wrappingEvent == null)
            {
                throw new ArgumentNullException("wrappingEvent");
            }

            this.wrappingEvent = wrappingEvent;
        }

        private static readonly ILog Log = Selsatia.BaseSystem.Helper.EnUsLogManager.GetLogger(typeof(LogEventWrapper));

        public IEnumerable<ResourceChangedEventArgs> Events
        {
            get
            {
                // Returns the processed view of the wrapped event. For a filtering event, this is
                // its filtered output rather than the raw published list.
                return this.wrappingEvent.Events;
            }
        }

        public IEventId Id
        {
            get
            {
                return this.wrappingEvent.Id;
            }
        }

        public void Dispose()
        {
            // Logging happens before the wrapped Dispose, so the entries come before the dispatch.
            // Each event's fields are followed by a blank debug line as a separator.
            if (this.Events.Any())
            {
                Log.DebugFormat("START CHANGE EVENTS FIRED ({0})", this.Events.Count());
                this.Events.Foreach(
                    e =>
                        {
                            WriteLog(e);
                            Log.Debug(string.Empty);
                        });
            }

            // The wrapped Dispose flushes the buffer and detaches its subscribers. Without this
            // call, every buffered event would be dropped.
            this.wrappingEvent.Dispose();
        }

        public void Publish(params ResourceChangedEventArgs[] args)
        {
            this.wrappingEvent.Publish(args);
        }

        public void Subscribe(Action<IEventId, IEnumerable<ResourceChangedEventArgs>> onNotify)
        {
            this.wrappingEvent.Subscribe(onNotify);
        }

        public void Unsubscribe(Action<IEventId, IEnumerable<ResourceChangedEventArgs>> onNotify)
        {
            this.wrappingEvent.Unsubscribe(onNotify);
        }

        /// <summary>
        /// Logs the type, URN and URL of every event. Entity changes also log their action,
        /// collection URN and ETag.
        /// </summary>
        private void WriteLog(ResourceChangedEventArgs obj)
        {
            Log.DebugFormat("{0}", obj.GetType());
            Log.DebugFormat("URN={0}", obj.Uid);
            Log.DebugFormat("URL={0}", obj.Url);

            if (obj is EntityChangedEventArgs)
            {
                var entityEvent = (EntityChangedEventArgs)obj;
                Log.DebugFormat("Action={0};CollectionURN={1};Etag={2}", entityEvent.Action, entityEvent.CollectionUrn, entityEvent.ETag);
            }
        }
    }
}
