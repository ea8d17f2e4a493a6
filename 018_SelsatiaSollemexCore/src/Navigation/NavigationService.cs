namespace Selsatia.Sollemex.Core.Navigation
{
    using System.Collections.Generic;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Assistant;
    using Selsatia.Sollemex.Core.Contracts.Buildings;
    using Selsatia.Sollemex.Core.Contracts.Navigation;
    using Selsatia.Sollemex.Core.Contracts.Projects;
    using Selsatia.Sollemex.Resources;

    /// <summary>
    /// Standard implementation of the navigation service.
    /// </summary>
    public class NavigationService : INavigationService
    {
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly INavigationHistory navigationHistory;
        private readonly INavigationRequestCreator requestCreator;
        private readonly IBuildingStructureExtractor buildingStructureExtractor;
        private readonly IProjectNavigation projectNavigation;
        private readonly IObvobexMode obvobexMode;

        /// <summary>
        /// Initializes a new instance of the <see cref="NavigationService" /> class.
        /// </summary>
        /// <param name="currentProjectProvider">the project provider.</param>
        /// <param name="navigationHistory">The navigation history handler.</param>
        /// <param name="navigationRequestCreator">The navigation request creator.</param>
        /// <param name="buildingStructureExtractor">The extractor resolving the navigation request to a device.</param>
        /// <param name="projectNavigation">The project navigation.</param>
        /// <param name="obvobexMode">Obvobex running mode controller</param>
        public NavigationService(
            ICurrentProjectProvider currentProjectProvider,
            INavigationHistory navigationHistory,
            INavigationRequestCreator navigationRequestCreator,
            IBuildingStructureExtractor buildingStructureExtractor,
            IProjectNavigation projectNavigation,
            IObvobexMode obvobexMode)
        {
            this.requestCreator = navigationRequestCreator;
            this.currentProjectProvider = currentProjectProvider;
            this.navigationHistory = navigationHistory;
            this.buildingStructureExtractor = buildingStructureExtractor;
            this.projectNavigation = projectNavigation;
            this.obvobexMode = obvobexMode;
        }

        /// <summary>
        /// Navigates to the overview of the current project.
        /// </summary>
        public void NavigateToProjectStartPage()
        {
            this.projectNavigation.ToProject();
        }

        /// <summary>
        /// Creates the navigation request to project start page.
        /// </summary>
        public INavigationRequest CreateNavigationRequestToProjectStartPage()
        {
            return this.requestCreator.CreateNavigationRequest("OpenedProject", "MiddleRegion", modelId: this.currentProjectProvider.GetCurrentProjectId());
        }

        /// <summary>
        /// Creates the navigation requests to assistant or project overview when assistant is not running.
        /// </summary>
        /// <param name="navigationRequests">The collection containing the navigation requests to assistant or project overview.</param>
        /// <returns>
        /// True if the assitant is running, otherwise false.
        /// </returns>
        public bool CreateNavigationRequestsToAssistantOrProjectStartPage(out ICollection<INavigationRequest> navigationRequests)
        {
            // The project start page is always the first request, so the assistant view, when
            // added, opens on top of it.
            navigationRequests = new List<INavigationRequest>();
            navigationRequests.Add(this.CreateNavigationRequestToProjectStartPage());

            // The flag is read twice, so a change between the two reads could make the return
            // value disagree with the list.
            if (this.obvobexMode.AssistantRunning)
            {
                // This path always tags the request with the fixed source "ProjectCheck".
                navigationRequests.Add(this.requestCreator.CreateNavigationRequest("AssistantContainerView", "MiddleRegion", navigationSource: "ProjectCheck"));
            }

            return this.obvobexMode.AssistantRunning;
        }

        /// <summary>
        /// Navigates to the given location (device or block).
        /// </summary>
        /// <param name="target">The target device/block to navigate to.</param>
        /// <param name="navigationSource">The navigation source.</param>
        public IEnumerable<INavigationRequest> CreateNavigationRequestToLocation(IServiceObject target, string navigationSource = null)
        {
            // This is an iterator, so nothing here runs until the caller enumerates the result,
            // and each enumeration builds new requests and reads the assistant flag again.
            yield return this.CreateNavigationRequestToProjectStartPage();

            if (this.obvobexMode.AssistantRunning)
            {
                yield return this.requestCreator.CreateNavigationRequest("AssistantContainerView", "MiddleRegion", navigationSource: navigationSource);
            }
            else
            {
                // When the assistant is not running, the building and devices container is opened
                // first so the steps to the target sit below it.
                var queryParameter = new Dictionary<string, string>
                {
                    { "context", NavigationContextTags.GeneralBuildingsAndDevices },
                    { "breadcrumbname", Resources.KnxDevicesTileName },
                };
                yield return this.requestCreator.CreateNavigationRequest("KnxContainer", "MiddleRegion", queryParameter: queryParameter);
            }

            // The steps down to the target come last, after the start page and the container or
            // assistant view. A null target throws here only during enumeration.
            var breadcrumbItems = this.buildingStructureExtractor.GetNavigationRequestsToTarget(target.Id, navigationSource: navigationSource);
            foreach (var breadcrumbItem in breadcrumbItems)
            {
                yield return breadcrumbItem;
            }
        }

        /// <summary>
        /// Creates the navigation request to.
        /// </summary>
        /// <param name="viewName">Name of the view.</param>
        /// <param name="dictionary">The dictionary.</param>
        /// <param name="navigationSource">The navigation source.</param>
        public INavigationRequest CreateNavigationRequestTo(string viewName, IDictionary<string, string> dictionary = null, string navigationSource = null)
        {
            return this.requestCreator.CreateNavigationRequest(viewName, "MiddleRegion", queryParameter: dictionary, navigationSource: navigationSource);
        }

        /// <summary>
        /// Navigates back.
        /// </summary>
        public void NavigateBack()
        {
            this.navigationHistory.GoBackAndClearForwardStepList();
        }
    }
}
