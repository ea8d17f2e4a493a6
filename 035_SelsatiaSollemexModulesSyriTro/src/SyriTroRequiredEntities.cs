/*
 * Provides this module's required-entities implementation, keeping the model creator supplied at
 * construction.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Modules.SyriTro
{
    public class SyriTroRequiredEntities : IModuleRequiredEntities
    {
        private readonly IModelCreator modelCreator;

        /// <inheritdoc cref="IModuleRequiredEntities"/>
        public SyriTroRequiredEntities(IModelCreator modelCreator)
        {
            // Stores the creator as given, with no null check.
            this.modelCreator = modelCreator;
        }

        /// <inheritdoc cref="IModuleRequiredEntities"/>
        public void EnsureRequiredEntitiesExist(IRepository repository, IIdObject projectId, IDictionary<object, IEntityModel> createdEntities, bool alwaysCreate = false)
        {
        }
    }
}
