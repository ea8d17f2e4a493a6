namespace Selsatia.Sollemex.Core.Contracts.Projects
{
    using System.Collections.Generic;

    using Selsatia.Sollemex.Core.Contracts.Buildings;
    using Selsatia.Sollemex.Core.Contracts.Navigation;
    using Selsatia.Sollemex.Universal.Interfaces.Core;
    using Resources = Selsatia.Sollemex.Resources;

    /// <summary>Provides navigation functions for the management view of the project.</summary>
    /// <seealso cref="Selsatia.Sollemex.Core.Contracts.Projects.IProjectNavigation" />
    internal class ProjectNavigation : IProjectNavigation
    {
        /// <summary>Defines the index of the firmware tab in the project settings view.</summary>
        private const int ProjectSettingsFirmwareTab = 2;

        /// <summary>The current project provider.</summary>
        private readonly ICurrentProjectProvider currentProjectProvider;
        
        /// <summary>
        /// Performs the region navigations that every method of this class issues.
        /// </summary>
        private readonly INavigationRequestPerformer navigationRequestPerformer;
        
        /// <summary>The navigation history.</summary>
        private readonly INavigationHistory navigationHistory;

        /// <summary>Navigator for the assistant view.</summary>
        private readonly IAssistantNavigator assistantNavigator;

        /// <summary>Navigator for the knx tile.</summary>
        private readonly IKnxTileNavigator knxTileNavigator;

        /// <summary>Initializes a new instance of the <see cref="ProjectNavigation"/> class.</summary>
        /// <param name="currentProjectProvider">The current project provider.</param>
        /// <param name="navigationRequestPerformer">The navigation request performer.</param>
        /// <param name="navigationHistory">The navigation history.</param>
        /// <param name="assistantNavigator">The assistant navigator.</param>
        /// <param name="knxTileNavigator">The knx tile navigator.</param>
        public ProjectNavigation(
            ICurrentProjectProvider currentProjectProvider,
            INavigationRequestPerformer navigationRequestPerformer,
            INavigationHistory navigationHistory,
            IAssistantNavigator assistantNavigator,
            IKnxTileNavigator knxTileNavigator)
        {
            this.currentProjectProvider = currentProjectProvider;
            this.navigationRequestPerformer = navigationRequestPerformer;
            this.navigationHistory = navigationHistory;
            this.assistantNavigator = assistantNavigator;
            this.knxTileNavigator = knxTileNavigator;
        }

        /// <summary>Navigate to firmware settings.</summary>
        public void ToFirmwareSettings()
        {
            // Opens project settings with the firmware tab, index 2, preselected; the history is
            // reset first inside the helper.
            ProjectNavigationHelper.PerformNavigationToProjectSettings(
                this.navigationRequestPerformer,
                this.navigationHistory,
                this.currentProjectProvider.GetCurrentProjectId(),
                ProjectSettingsFirmwareTab);
        }

        /// <summary>Navigate to the project overview (home).</summary>
        public void ToProject()
        {
            // Passing false here records a navigation history step, so the user can go back from
            // the overview.
            this.navigationRequestPerformer.PerformNavigation(
                "OpenedProject",
                "MiddleRegion",
                this.currentProjectProvider.GetCurrentProjectId(),
                false);
        }

        /// <summary>Navigate to the building zoom view.</summary>
        public void ToBuildingZoomView()
        {
            // Delegates entirely to the tile navigator; no project ID is passed.
            this.knxTileNavigator.NavigateToBuildingZoomView();
        }

        /// <summary>Navigate to the assistant.</summary>
        public void ToAssistant()
        {
            // Delegates entirely to the assistant navigator; no project ID is passed.
            this.assistantNavigator.NavigateToAssistant();
        }

        /// <summary>Navigate to the user overview (to navigate back to main user view).</summary>
        public void ToUserTileView()
        {
            // The context tag selects the general user list, and the breadcrumb gets the localised
            // "User" label.
            var parameters = new Dictionary<string, string>
            {
                { "context", NavigationContextTags.GeneralUsers },
                { "breadcrumbname", Resources::Resources.User }
            };

            // No project ID is passed, so this view is opened without a service object in the
            // request.
            this.navigationRequestPerformer.PerformNavigationWithParameters(
                ViewNames.UserAdministrationView,
                "MiddleRegion",
                null,
                false,
                parameters);
        }
    }
}
