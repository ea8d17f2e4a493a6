/*
 * Navigation contract that moves directly to the project start page or back, and builds
 * INavigationRequest objects. Requests can target the start page, an assistant, the location of a
 * target object, or a named view. The view and location builders accept an optional navigation
 * source, and the view builder also accepts an optional string dictionary.
 */
namespace Selsatia.Sollemex.Core.Contracts
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Navigation;
    using Selsatia.Sollemex.Core.Contracts.Package;
    using Selsatia.Sollemex.Core.Contracts.Projects;
    using System.Collections.Generic;

    public interface INavigationService
    {
        void NavigateToProjectStartPage();

        void NavigateBack();

        INavigationRequest CreateNavigationRequestToProjectStartPage();

        /// <summary>
        /// Gives its result in two parts, a bool return value and the collection of requests filled
        /// through the out parameter.
        /// </summary>
        bool CreateNavigationRequestsToAssistantOrProjectStartPage(out ICollection<INavigationRequest> navigationRequests);

        /// <exception cref="System.ArgumentNullException">target is null.</exception>
        IEnumerable<INavigationRequest> CreateNavigationRequestToLocation(IServiceObject target, string navigationSource = null);

        /// <exception cref="System.ArgumentNullException"><paramref name="viewName" /> is <see langword="null" />.</exception>
        INavigationRequest CreateNavigationRequestTo(string viewName, IDictionary<string, string> dictionary = null, string navigationSource = null);
    }
}
