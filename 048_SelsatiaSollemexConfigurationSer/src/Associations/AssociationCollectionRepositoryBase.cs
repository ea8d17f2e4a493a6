using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Types;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Associations;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Associations
{
    /// <summary>
    /// Base for association repositories. Holds the main association collections by id and the
    /// subsets keyed by association name and source object.
    /// </summary>
    public abstract class AssociationCollectionRepositoryBase
    {
        #region Classes

        /// <summary>
        /// Key made from an association name and a source object id. Equality and hash come only
        /// from the combined string "name:id".
        /// </summary>
        protected class UniDirectionalAssociationKey : IEquatable<UniDirectionalAssociationKey>
        {
            private readonly string id;

            private readonly Lazy<int> hashcode;

            public UniDirectionalAssociationKey(QualifiedName mainCollectionId, IIdObject sourceObjectId)
            {
                // The source object must not be null. Two pairs that format to the same text
                // compare as equal.
                this.id = string.Format("{0}:{1}", mainCollectionId, sourceObjectId.Id);

                this.hashcode = new Lazy<int>(() => this.id.GetHashCode());
            }

            public override string ToString()
            {
                var stringBuilder = new StringBuilder();

                stringBuilder.AppendFormat("Id : {0}", this.id);

                return stringBuilder.ToString();
            }

            #region IEquatable<UniDirectionalAssociationKey> Members

            public bool Equals(UniDirectionalAssociationKey other)
            {
                // A null other yields false, since a non-null string never equals null.
                return this.id.Equals(other?.id);
            }

            #endregion Members

            public override bool Equals(object right)
            {
                return this.Equals(right as UniDirectionalAssociationKey);
            }

            public override int GetHashCode()
            {
                return this.hashcode.Value;
            }
        }

        #endregion Classes

        protected AssociationCollectionRepositoryBase(ICurrentSelectedServiceProvider currentSelectedServiceProvider,
                                                      IAssociationLinkCollectionFactory associationLinkCollectionFactory,
                                                      IDictionary<string, IAssociationModelCollection> mainCollection)
        {
            this.CurrentSelectedServiceProvider = currentSelectedServiceProvider;
            this.AssociationLinkCollectionFactory = associationLinkCollectionFactory;
            this.CachedMainCollection = mainCollection;
            this.SubSetCache = new Dictionary<UniDirectionalAssociationKey, IObservableCollection>();
        }

        #region Properties

        #region CurrentSelectedServiceProvider

        protected ICurrentSelectedServiceProvider CurrentSelectedServiceProvider { get; }

        #endregion CurrentSelectedServiceProvider

        #region AssociationLinkCollectionFactory

        /// <summary>
        /// Gets the association link collection factory.
        /// </summary>
        /// <value>
        /// The association link collection factory.
        /// </value>
        protected IAssociationLinkCollectionFactory AssociationLinkCollectionFactory { get; }
        #endregion AssociationLinkCollectionFactory

        #region CachedMainCollection

        /// <summary>
        /// Gets the cached main collection.
        /// </summary>
        /// <value>
        /// The cached main collection.
        /// </value>
        protected IDictionary<string, IAssociationModelCollection> CachedMainCollection { get; }
        #endregion CachedMainCollection

        #region SubSetCache

        /// <summary>
        /// Gets the sub set cache.
        /// </summary>
        /// <value>
        /// The sub set cache.
        /// </value>
        protected IDictionary<UniDirectionalAssociationKey, IObservableCollection> SubSetCache { get; }

        #endregion SubSetCache

        #endregion Properties

        #region Methods

        /// <summary>
        /// Handles the association event.
        /// </summary>
        /// <param name="serviceChangeEvent">The service syndication item.</param>
        public void HandleAssociationEvent(IServiceChangeEvent serviceChangeEvent)
        {
            // Events for association collections that are not yet cached are dropped; such a
            // collection gets current data when it is first loaded.
            if (this.IsAlreadyCached(serviceChangeEvent.CollectionId))
            {
                this.GetCachedMainCollection(serviceChangeEvent.CollectionId).UpdateCollection(serviceChangeEvent);
            }
        }

        /// <summary>
        /// Resets this instance.
        /// </summary>
        public void Reset()
        {
            // Collections are emptied without notifications before the dictionaries are cleared,
            // so a reset raises no change events for the old data.
            foreach (var associationCollection in this.CachedMainCollection)
            {
                associationCollection.Value.ClearWithoutNotification();
            }

            this.CachedMainCollection.Clear();

            // Only subsets that implement IAssociationCollectionSubSet are emptied; every other
            // entry is just dropped from the cache.
            foreach (var associationCollectionSubSet in this.SubSetCache.Values.OfType<IAssociationCollectionSubSet>())
            {
                associationCollectionSubSet.ClearWithoutNotification();
            }

            this.SubSetCache.Clear();
        }

        /// <summary>
        /// Determines whether [is already cached] [the specified association link with associationId].
        /// </summary>
        /// <param name="uid">The uid.</param>
        /// <returns>
        /// 	<c>true</c> if [is already cached] [the specified association link]; otherwise, <c>false</c>.
        /// </returns>
        protected bool IsAlreadyCached(string uid)
        {
            return this.CachedMainCollection.ContainsKey(uid);
        }

        /// <summary>
        /// Determines whether [is already cached] [the specified association link with associationId].
        /// </summary>
        /// <param name="associationLink">The association link.</param>
        /// <returns>
        /// 	<c>true</c> if [is already cached] [the specified association link]; otherwise, <c>false</c>.
        /// </returns>
        protected bool IsAlreadyCached(IAtomAssociationLinkBase associationLink)
        {
            return this.IsAlreadyCached(associationLink.Id.Id);
        }

        /// <summary>
        /// Gets the cache.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns></returns>
        protected IAssociationModelCollection GetCachedMainCollection(string id)
        {
            // Throws KeyNotFoundException when the id is not cached; check IsAlreadyCached first.
            return this.CachedMainCollection[id];
        }

        #endregion Methods
    }
}
