using System;
using Selsatia.BaseSystem.Url;
using Selsatia.Service.Configuration.EntityContainer.Base;
using Selsatia.Service.Configuration.Query;

namespace Selsatia.Service.Configuration.Event.Args.Builder
{
    /// <summary>
    /// Builder description
    /// </summary>
    public class CollectionResetEventArgsBuilder
    {
        /// <summary>
        /// MinValue stays the event time unless WithChangedTime is called. Build converts it to
        /// UTC, so an unspecified or local kind is treated as local time.
        /// </summary>
        private DateTime changedTime = DateTime.MinValue;
        private RestUri selfUrl;
        private string collection;

        /// <summary>
        /// WithUrl description
        /// </summary>
        /// <param name="theSelfUrl">theSelfUrl description</param>
        /// <returns>WithUrl description</returns>
        public CollectionResetEventArgsBuilder WithUrl(RestUri theSelfUrl)
        {
            // Passing null is not rejected here; Build then needs a collection from
            // WithCollection.
            selfUrl = theSelfUrl;
            return this;
        }

        /// <summary>
        /// WithCollection description
        /// </summary>
        /// <param name="value">value description</param>
        /// <returns>WithCollection description</returns>
        public CollectionResetEventArgsBuilder WithCollection(string value)
        {
            collection = value;
            return this;
        }

        /// <summary>
        /// WithChangedTime description
        /// </summary>
        /// <param name="timeOfChange">timeOfChange description</param>
        /// <returns>WithChangedTime description</returns>
        public CollectionResetEventArgsBuilder WithChangedTime(DateTime timeOfChange)
        {
            changedTime = timeOfChange;
            return this;
        }

        /// <summary>
        /// Build description
        /// </summary>
        /// <returns>Build description</returns>
        public CollectionResetEventArgs Build()
        {
            // Build fails with a NullReferenceException when neither WithUrl nor WithCollection
            // was called, because the collection falls back to selfUrl.CollectionUrn. An explicit
            // collection always wins over the one taken from the URL.
            var changed = new CollectionResetEventArgs(
                selfUrl,
                collection ?? selfUrl.CollectionUrn, 
                changedTime.ToUniversalTime());

            return changed;
        }
    }
}
