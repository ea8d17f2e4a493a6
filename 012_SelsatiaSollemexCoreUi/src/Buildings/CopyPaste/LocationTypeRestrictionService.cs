/*
 * Restriction that rejects pasting locations whose subtype may not sit under the target's subtype.
 * The serialized overload loads each source as a location model from a fresh repository and
 * delegates to the other overload, which returns invalid as soon as any location source fails
 * LocationSubTypeChecker against the target. A target that is not a location model accepts
 * everything, and sources that are not locations are ignored.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.CopyPaste;
using Selsatia.Sollemex.Core.Contracts.Validation;
using System.Collections.Generic;
using System.Linq;

namespace Selsatia.Sollemex.Core.Ui.Buildings.CopyPaste
{
    public class LocationTypeRestrictionService : IRestrictionService
    {
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IRestrictionResultFactory restrictionResultFactory;

        public LocationTypeRestrictionService(IRepositoryFactory repositoryFactory, IRestrictionResultFactory factory)
        {
            this.repositoryFactory = repositoryFactory;
            this.restrictionResultFactory = factory;
        }

        public IRestrictionResult Validate(IEnumerable<Contracts.ISerializedServiceObject> sources, IServiceObject target)
        {
            using (IRepository repo = this.repositoryFactory.CreateRepository())
            {
                // Sources that do not resolve come back null and are filtered out by OfType in the
                // other overload before any check runs.
                var allSourceModels = sources.Select(s => repo.GetById<ILocationModel>(s.Id));
                return this.Validate(allSourceModels, target);
            }
        }

        public IRestrictionResult Validate(IEnumerable<IServiceObject> sources, IServiceObject target)
        {
            // Any stops at the first invalid location; an empty source list, or one without
            // location models, gives a valid result.
            if (sources.OfType<ILocationModel>().Any(location => IsInvalid(location, target)))
            {
                return this.restrictionResultFactory.CreateInvalidRestrictionResult();
            }
            return this.restrictionResultFactory.CreateValidRestrictionResult();
        }

        private bool IsInvalid(ILocationModel locationModel, IServiceObject target)
        {
            var locationModel1 = target as ILocationModel;

            // The target's subtype is passed first and the pasted location's subtype second.
            return (locationModel1 != null) && !LocationSubTypeChecker.IsValid(locationModel1.SubType, locationModel.SubType);
        }
    }
}
