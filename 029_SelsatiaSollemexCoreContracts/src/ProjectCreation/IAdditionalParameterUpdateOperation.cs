using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Contracts.ProjectCreation
{
    /// <summary>
    /// Operation to update parameters in entities.
    /// </summary>
    public interface IAdditionalParameterUpdateOperation
    {
        /// <summary>
        /// Determines whether this instance can update the specified target with the specified source within the passed entity.
        /// </summary>
        /// <param name="parameterHost">The parameter host.</param>
        /// <param name="target">The target.</param>
        /// <param name="source">The source.</param>
        /// <param name="createdObjects">Entities that were already mapped to their json index in the import.</param>
        /// <param name="repository">The repository.</param>
        bool CanUpdate(IGenericParameterHostModel parameterHost, IGenericParameterModel target, IParameter source, IDictionary<int, IServiceObject> createdObjects, IRepository repository);

        /// <summary>
        /// Updates the specified target with the specified source within the passed entity.
        /// </summary>
        /// <param name="parameterHost">The parameter host.</param>
        /// <param name="target">The target.</param>
        /// <param name="source">The source.</param>
        /// <param name="createdObjects">Entities that were already mapped to their json index in the import.</param>
        /// <param name="repository">The repository.</param>
        void Update(IGenericParameterHostModel parameterHost, IGenericParameterModel target, IParameter source, IDictionary<int, IServiceObject> createdObjects, IRepository repository);
    }
}
