namespace Selsatia.Sollemex.Core.Contracts.Navigation
{
    using System.Collections.Generic;

    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

    /// <summary>
    /// Builds requests that the performer then executes.
    /// </summary>
    public interface INavigationRequestCreator
    {
        /// <summary>
        /// Creates a navigation request to use with <see cref="INavigationRequestPerformer" />.
        /// </summary>
        /// <param name="viewName">The view name to use for the navigationrequest.</param>
        /// <param name="regionName">The target region to navigate to.</param>
        /// <param name="modelId">The primary model id to use for the request.</param>        
        /// <param name="queryParameter">The query parameters to use for the request.</param>
        /// <param name="skipStep">Determine whether the navigation history should be skipped.</param>
        /// <param name="navigationSource">A nomnative value to determine which feature triggered the navigation.</param>
        /// <returns>The created <see cref="INavigationRequest"/></returns>
        INavigationRequest CreateNavigationRequest(
            string viewName, 
            string regionName, 
            IIdObject modelId = null,
            IDictionary<string, string> queryParameter = null,
            bool skipStep = false,
            string navigationSource = null);
    }
}
