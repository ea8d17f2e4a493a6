/*
 * Represents one association between two service objects, holding both end ids and their entity
 * types, and answers questions relative to one end. Given a source id it yields the opposite end's
 * id, type or cached object, and a source matching neither end yields null or EntityType.None.
 * Resolving the opposite object also registers its Uri as a parent before reading it from the
 * object cache.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Associations;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Cache;
using System;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Associations
{
    public class AssociationLink : AssociationLinkInformation, IAssociationLink
    {
        private readonly IIdObject idTarget1;

        private readonly IIdObject idTarget2;

        private readonly IObjectCacheFacade objectCache;
        private readonly IServiceObjectRegistration serviceObjectRegistration;

        private readonly EntityType targetCategory1;

        private readonly EntityType targetCategory2;

        /// <summary>
        /// Item1 of targetCategories is the type of the first target and Item2 that of the second;
        /// the link's own id doubles as AssociationId.
        /// </summary>
        public AssociationLink(IIdObject idObject, bool deletable, IIdObject idTarget1, IIdObject idTarget2, IObjectCacheFacade objectCache, Tuple<EntityType, EntityType> targetCategories, IServiceObjectRegistration serviceObjectRegistration)
            : base(idObject, deletable)
        {
            targetCategory1 = targetCategories.Item1;
            targetCategory2 = targetCategories.Item2;
            this.objectCache = objectCache;
            this.serviceObjectRegistration = serviceObjectRegistration;
            this.idTarget2 = idTarget2;
            this.idTarget1 = idTarget1;
            AssociationId = idObject;
        }

        public IIdObject TargetId1
        {
            get { return idTarget1 ; }
        }

        public IIdObject TargetId2
        {
            get { return idTarget2; }
        }

        public IServiceObject GetOtherAssociation(IIdObject sourceId)
        {
            var otherId = GetOtherAssociationId(sourceId);
            if (otherId != null)
            {
                serviceObjectRegistration.RegisterParentUri(otherId.Uri);
                return objectCache.GetModel(otherId);
            }

            return null;
        }

        /// <summary>
        /// Ends are compared with Equals on the id objects, and the first end is checked first, so
        /// for a link whose two ends are equal the result is the second end.
        /// </summary>
        public IIdObject GetOtherAssociationId(IIdObject sourceId)
        {
            if (sourceId.Equals(idTarget1))
            {
                return idTarget2;
            }

            if (sourceId.Equals(idTarget2))
            {
                return idTarget1;
            }

            return null;
        }

        /// <summary>
        /// Returns the type of the opposite end: a source equal to TargetId1 yields
        /// targetCategory2.
        /// </summary>
        public EntityType GetTargetCategory(IIdObject sourceId)
        {
            if (sourceId.Equals(TargetId1))
            {
                return targetCategory2;
            }

            if (sourceId.Equals(TargetId2))
            {
                return targetCategory1;
            }

            return EntityType.None;
        }

        /// <summary>
        /// Goes through GetOtherAssociation, so it registers the parent Uri and reads the cache as
        /// a side effect.
        /// </summary>
        public bool IsAssociatedWith(IIdObject sourceId)
        {
            return GetOtherAssociation(sourceId) != null;
        }

        public bool IsAssociatedWith(IUnidirectionalAtomAssociationLink unidirectionalAtomAssociationLink)
        {
            // Matches when either end's string id equals the parent id derived from the
            // unidirectional link's id.
            var parentId = unidirectionalAtomAssociationLink.Id.GetParentId();
            return TargetId1.Id == parentId || TargetId2.Id == parentId;
        }

        public IIdObject AssociationId { get; set;  }
    }
}
