/*
 * Contract for keeping service objects current. It creates them from a syndication item or an id,
 * applies update events, deletes an entity together with its children by id and collection id, and
 * resets a collection from a URI.
 */
using System;
using System.ServiceModel.Syndication;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.ServiceEventHandling;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Cache
{
    public interface IEntityHandler
    {
        /// <summary>
        /// Both Create overloads and Update make the target collection optional, defaulting to
        /// null.
        /// </summary>
        IServiceObject Create(SyndicationItem syndicationItem, IServiceObjectCollection targetCollection = null);

        IServiceObject Create(IIdObject idObject, IServiceObjectCollection targetCollection = null);

        void Update(IServiceChangeUpdateEvent updateEvent, IServiceObjectCollection targetCollection = null);

        void DeleteTraverseChilds(IIdObject entityIdObject, string collectionId);

        void Reset(Uri uri, IServiceObjectReadOnlyCollection targetCollection);
    }
}
