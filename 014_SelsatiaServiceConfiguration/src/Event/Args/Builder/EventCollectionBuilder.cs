using Selsatia.Service.Configuration.EntityContainer.Base;
using Selsatia.Service.Configuration.Event;

namespace Selsatia.Service.Configuration.Event.Args.Builder
{
    /// <summary>
    /// Builder Klasse fuer <see cref="EventCollection"/>
    /// </summary>
    public class EventCollectionBuilder
    {
        /// <summary>
        /// NotSet stays the source of the built collection when WithSource is never called.
        /// </summary>
        private EventSource src = EventSource.NotSet;

        /// <summary>
        /// Setzt die <see cref="EventSource"/> im zu erstellende EventCollection Obkjekt
        /// </summary>
        /// <param name="value">Source</param>
        /// <returns>Builder</returns>
        public EventCollectionBuilder WithSource(EventSource value)
        {
            src = value;
            return this;
        }

        /// <summary>
        /// <see cref="Build"/> erstellt ein <see cref="EventCollection"/> Objekt anhand der Werte in Builder
        /// </summary>
        /// <returns><see cref="EventCollection"/> Objekt</returns>
        public EventCollection Build()
        {
            // Each call returns a new EventCollection, so one builder can produce several.
            return new EventCollection(src);
        }
    }
}
