namespace Selsatia.Sollemex.Core.Contracts.Navigation
{
    using System.Collections.Generic;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

    /// <summary>
    /// Runs navigation requests or moves back to a named view.
    /// </summary>
    public interface INavigationRequestPerformer
    {
        /// <summary>
        /// Requests run in the order given.
        /// </summary>
        void PerformNavigation(IEnumerable<INavigationRequest> navigationRequests);

        /// <summary>
        /// Goes back through history to the given view.
        /// </summary>
        void MoveBackIntoHistoryTo(string viewName);

        /// <summary>
        /// Navigates to a specific uri. The beginning '/' for relative uris is therefore not needed.
        /// </summary>
        /// <param name="viewName">The target view name.</param>
        /// <param name="regionName">The target region name.</param>
        /// <param name="modelUri">The target primary model uri</param>
        /// <param name="withoutBreadCrumbStep">tt will not take the current step as go back step in the history and it will delete the old new step navigation history.</param>
        void PerformNavigation(string viewName, string regionName, IIdObject modelUri = null, bool withoutBreadCrumbStep = false);

        /// <summary>
        /// Navigates to a specific uri with query parameters. The beginning '/' for relative uris is therefore not needed.
        /// </summary>
        /// <param name="viewName">The target view name.</param>
        /// <param name="regionName">The target region name.</param>
        /// <param name="modelUri">The target primary model uri</param>
        /// <param name="withoutBreadCrumbStep">tt will not take the current step as go back step in the history and it will delete the old new step navigation history.</param>
        /// <param name="queryParameter">The optional query parameters to use.</param>
        void PerformNavigationWithParameters(
            string viewName, 
            string regionName, 
            IIdObject modelUri = null, 
            bool withoutBreadCrumbStep = false, 
            IDictionary<string,string> queryParameter = null);
    }
}
