/*
 * Finds an existing association between two entities. It takes the source model from the
 * repository's cache, then returns the first of its locations-and-channel-views associations whose
 * target id equals the given id, or null if the source is not cached or nothing matches.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Interfaces;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;
using Selsatia.Sollemex.Universal.Types;
using System;
using System.Linq;
using IAssociationModel = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.AssociationsModels.IAssociationModel;

namespace Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.SmartIndex 
{
    internal class AssociationService : IAssociationService
    {
        /// <summary>
        /// The repository is resolved on the first lookup, so constructing the service does not
        /// need it to be resolvable yet.
        /// </summary>
        private readonly Lazy<IRepository> repository;

        public AssociationService(IRuntimeScope runtimeRegistration) =>
            repository = new Lazy<IRepository>(runtimeRegistration.Resolve<IRepository>);

        public IAssociationModel IsAssociatedWith(string sourceId, string targetId)
        {
            IServiceObject serviceObject = repository.Value.GetCachedModelById<IServiceObject>(sourceId);

            if (serviceObject is null) 
                return null;

            return repository.Value.GetAssociatedEntities<IAssociationModel>(serviceObject, QualifiedName.LocationsAndChannelViewsAssociation)
                .FirstOrDefault(func => func.Id.Id == targetId);
        }
    }
}
