/*
 * Creates the entities a module requires under a project, given a dictionary of created entities;
 * alwaysCreate defaults to false.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts
{
    public interface IModuleRequiredEntities
    {
        void EnsureRequiredEntitiesExist(IRepository repository, IIdObject projectId, IDictionary<object, IEntityModel> createdEntities, bool alwaysCreate = false);
    }
}
