namespace Selsatia.Sollemex.Models
{
    using System;
    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Types;

    /// <summary>
    /// defines a factory to create dynamic model collections
    /// </summary>
    public interface IDynamicModelCollectionFactory
    {
        /// <summary>
        /// creates the dynamic meta model collection
        /// </summary>
        /// <param name="category">object category</param>
        /// <param name="href">collection uri</param>
        /// <param name="service">the service connector</param>
        /// <returns>dynamic meta model collection</returns>
        IServiceObjectCollection Create(EntityType category, Uri href, IServiceConnector service);
    }
}
