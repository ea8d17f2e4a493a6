/*
 * Copy-paste restriction that checks whether pasted locations and everything beneath them fit
 * under the target. For each serialized source found in a fresh repository, it asks the REST data
 * model whether the target may hold that source as a child or association, then does the same for
 * every typed element below the source, using that element's id moved under the target. The first
 * failure returns an invalid result, the nested one carrying the maximum-depth message. The
 * overload taking service objects always returns valid.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.CopyPaste;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Resources;
using System.Collections.Generic;
using System.Linq;

namespace Selsatia.Sollemex.Core.Ui.Buildings.CopyPaste
{
    public class LocationDepthRestrictionService : IRestrictionService
    {
        private readonly IRestrictionResultFactory restrictionResultFactory;
        private readonly IRestDataModel restDataModel;
        private readonly IRepositoryFactory repositoryFactory;

        public LocationDepthRestrictionService(IRestrictionResultFactory restrictionResultFactory, IRestDataModel restDataModel,
            IRepositoryFactory repositoryFactory)
        {
            this.restrictionResultFactory = restrictionResultFactory;
            this.restDataModel = restDataModel;
            this.repositoryFactory = repositoryFactory;
        }

        public IRestrictionResult Validate(IEnumerable<Contracts.ISerializedServiceObject> sources, IServiceObject target)
        {
            using (IRepository repository = this.repositoryFactory.CreateRepository())
            {
                // Select is lazy, so each lookup runs inside the foreach while the repository is
                // still open; sources that are not found come back null and are skipped below.
                var allSourceModels = sources.Select(s => repository.GetById<IServiceObject>(s.Id));

                foreach (var sourceLocation in allSourceModels)
                {
                    if (sourceLocation != null)
                    {
                        // This top-level check returns an invalid result without a message, unlike
                        // the descendant check further down.
                        if (!this.restDataModel.EntityHasChildOrAssociation(target.Id, sourceLocation.Id))
                        {
                            return this.restrictionResultFactory.CreateInvalidRestrictionResult();
                        }
                        
                        var allChildren = repository.GetTypedElementsRecursive(sourceLocation);

                        foreach (var child in allChildren)
                        {
                            // Swaps the source's id prefix for the target's: source "L1", child
                            // "L1/R2" and target "B3" give "B3/R2". The child's id must start with
                            // the source's id for the substring to cut at the right place.
                            var projectedTargetId = new IdObject(
                                target.Id.UriString + child.Id.UriString.Substring(sourceLocation.Id.UriString.Length));

                            if (!this.restDataModel.EntityHasChildOrAssociation(projectedTargetId, child.Id))
                            {
                                return this.restrictionResultFactory.CreateInvalidRestrictionResult(Resources.Resources.MaxDepthExceeded);
                            }
                        }
                    }
                }

            }

            return this.restrictionResultFactory.CreateValidRestrictionResult();
        }

        public IRestrictionResult Validate(IEnumerable<IServiceObject> locations, IServiceObject target)
        {
            return this.restrictionResultFactory.CreateValidRestrictionResult();
        }
    }
}
