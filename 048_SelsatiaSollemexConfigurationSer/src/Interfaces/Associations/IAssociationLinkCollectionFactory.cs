namespace Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Associations
{
    using System.Collections.Generic;
    using Contracts;

    /// <summary>
    /// List of Associations from ServiceResponse.
    /// </summary>
    public interface IAssociationLinkCollectionFactory
    {
        /// <summary>
        /// Create list of Associations.
        /// </summary>
        /// <param name="serviceResponse">Response.</param>
        /// <returns>Liste an Associations.</returns>
        IEnumerable<IAssociationLink> Create(IServiceResponse serviceResponse);
    }
}
