/*
 * Event argument for a change to one entity inside a collection. It records the change action and
 * the URN of the owning collection, and it can carry an ETag.
 */
namespace Selsatia.Service.Configuration.Event.Args
{
    using System;
    using Selsatia.BaseSystem.Url;

    public class EntityChangedEventArgs : ResourceChangedEventArgs
    {
        private string etag;

        /// <summary>
        /// Both urn and collectionUrn must be non-null. The base constructor runs before these
        /// checks.
        /// </summary>
        public EntityChangedEventArgs(RestUri url, string urn, DateTime changedTime, ChangeAction action, string collectionUrn)
            : base(url, urn, changedTime)
        {
            if (urn == null)
            {
                throw new ArgumentNullException("urn");
            }

            if (collectionUrn == null)
            {
                throw new ArgumentNullException("collectionUrn");
            }

            this.Action = action;
            this.CollectionUrn = collectionUrn;
        }

        public ChangeAction Action { get; private set; }

        public string CollectionUrn { get; private set; }

        public string ETag
        {
            get
            {
                return this.etag;
            }

            // ETag stays null until it is first assigned. It can never be assigned a null or empty
            // value.
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentException("etag null or empty");
                }

                this.etag = value;
            }
        }

        public override string ToString()
        {
            return "ChangeEventItem";
        }
    }
}
