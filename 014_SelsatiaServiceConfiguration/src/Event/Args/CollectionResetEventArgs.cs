/*
 * Event argument that signals a whole collection changed at once. It adds no data to its base and
 * its ToString returns a fixed name.
 */
namespace Selsatia.Service.Configuration.Event.Args
{
    using System;
    using Selsatia.BaseSystem.Url;

    public class CollectionResetEventArgs : ResourceChangedEventArgs
    {
        public CollectionResetEventArgs(RestUri collectionUrl, string collectionUrn, DateTime changedTime)
            : base(collectionUrl, collectionUrn, changedTime)
        {
        }

        public override string ToString()
        {
            return "CollectionResetChangeEventItem";
        }
    }
}
