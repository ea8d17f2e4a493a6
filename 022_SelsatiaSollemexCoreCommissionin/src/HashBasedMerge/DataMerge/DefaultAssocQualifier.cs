/*
 * Accepts or rejects an association link by checking each of its target keys in turn. A target the
 * merge will create must also pass the white list. A target that will not be created must already
 * be in the repository's model cache. One failing target rejects the whole link, and a link with
 * no targets is accepted.
 */
namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.DataMerge
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Commissioning;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Universal.Interfaces;
    using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;

    internal class DefaultAssocQualifier : IAssocQualifier
    {
        private readonly IEntityCreationService entityCreationService;

        private readonly IWhiteListService whiteListService;

        private readonly IRepository repository;

        public DefaultAssocQualifier(IEntityCreationService entityCreationService, IWhiteListService whiteListService, IRuntimeScope scope)
        {
            this.entityCreationService = entityCreationService;
            this.whiteListService = whiteListService;

            this.repository = scope.Resolve<IRepository>();
        }

        public async Task<bool> ShouldAddAssoc(IKeyedAssociationLink associationLink)
        {
            // TestTargetQualification returns only false or null, so only false rejects; null
            // means every target passed.
            var testTargetQualification = await this.TestTargetQualification(associationLink.TargetKeys);
            if (testTargetQualification == false)
            {
                return false;
            }

            return true;
        }

        private async Task<bool?> TestTargetQualification(IEnumerable<IKey> targetKeys)
        {
            foreach (var target in targetKeys)
            {
                // This is checked first, so a target that will be created is judged by the white
                // list alone and the cache is not consulted.
                if (this.AssociationEndIsGoingToBeCreated(target))
                {
                    if (await this.ShouldMergeEntity(target))
                    {
                        continue;
                    }
                    else
                    {
                        return false;
                    }
                }
                else if (this.repository.GetCachedModelById<IServiceObject>(target.Id) == null)
                {
                    return false;
                }
            }

            // Reached when all targets pass, including for an empty sequence.
            return null;
        }

        private Task<bool> ShouldMergeEntity(IKey target)
        {
            return this.whiteListService.IsSupported(target);
        }

        private bool AssociationEndIsGoingToBeCreated(IKey target)
        {
            // With no creation service, no target counts as created, so every target falls back to
            // the cache check.
            return this.entityCreationService?.EntityIsGoingToBeCreated(target) ?? false;
        }
    }
}
