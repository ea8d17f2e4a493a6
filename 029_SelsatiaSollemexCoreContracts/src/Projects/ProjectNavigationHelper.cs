namespace Selsatia.Sollemex.Core.Contracts.Projects
{
    using System.Collections.Generic;

    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Navigation;

    /// <summary>Handles navigation for the project overview.</summary>
    public static class ProjectNavigationHelper
    {
        /// <summary><c>ProjectSettings</c> refers to the type of view for the project options.</summary>
        private const string ProjectSettingsViewName = "ProjectMasterData";

        /// <summary>Performs the navigation on project open.</summary>
        /// <param name="navigationRequestPerformer">The navigation request performer.</param>
        /// <param name="projectId">The GiDo project ID.</param>
        public static void PerformNavigationOnProjectOpen(
            INavigationRequestPerformer navigationRequestPerformer, 
            IIdObject projectId)
        {
            // Opening a project uses the default flag, so the overview navigation records a
            // history step.
            NavigateToProjectStart(navigationRequestPerformer, projectId);
        }

        /// <summary>Performs the navigation to the project settings.</summary>
        /// <param name="navigationRequestPerformer">The navigation request performer.</param>
        /// <param name="navigationHistory">The navigation history.</param>
        /// <param name="projectId">The GiDo project ID.</param>
        /// <param name="preSelectedTab">The pre-selected tab.</param>
        public static void PerformNavigationToProjectSettings(
            INavigationRequestPerformer navigationRequestPerformer,
            INavigationHistory navigationHistory,
            IIdObject projectId,
            int? preSelectedTab = null)
        {
            // The history is cleared before the overview is pushed, so going back from settings
            // leads to the overview and not to earlier views.
            navigationHistory.ResetHistory(false);
            // The overview is entered first with a history step, so it becomes the back target for
            // the settings view.
            navigationRequestPerformer.PerformNavigation(
                "OpenedProject",
                "MiddleRegion",
                projectId,
                false);
            // This first settings navigation passes true and so adds no extra history step.
            navigationRequestPerformer.PerformNavigation(
                ProjectSettingsViewName,
                "MiddleRegion",
                projectId,
                true);
            // Without a tab the dictionary stays empty and the settings view chooses its own tab.
            var parameters = new Dictionary<string, string>();
            if (preSelectedTab.HasValue)
            {
                // The key matches NavigationRequestCreatorConstants.SelectedTab; a value of 2 is
                // sent as the string "2".
                parameters.Add("SelectedTab", preSelectedTab.ToString());
            }

            // The settings view is navigated again, this time carrying the tab parameter.
            navigationRequestPerformer.PerformNavigationWithParameters(
                ProjectSettingsViewName,
                "MiddleRegion",
                projectId,
                false,
                parameters);
        }
        
        /// <summary>Navigates to project launchpad.</summary>
        /// <param name="navigationRequestPerformer">The navigation request performer.</param>
        /// <param name="projectId">The GiDo project ID.</param>
        /// <param name="withoutNavigationHistoryStep">if set to <c>true</c> [without navigation history step].</param>
        public static void NavigateToProjectStart(
            INavigationRequestPerformer navigationRequestPerformer,
            IIdObject projectId,
            bool withoutNavigationHistoryStep = false)
        {
            // Only this main-region navigation honours the caller's history flag; the tool regions
            // below never add a step.
            navigationRequestPerformer.PerformNavigation(
                "OpenedProject",
                "MiddleRegion",
                projectId,
                withoutNavigationHistoryStep);
            // Each following call fills one fixed shell region with its control for the opened
            // project, without any project ID.
            navigationRequestPerformer.PerformNavigation(
                "CommissioningButton",
                "CommissioningRegion",
                null,
                true);
            navigationRequestPerformer.PerformNavigation(
                ViewNames.UndoHistoryControl,
                "UndoHistoryRegion",
                null,
                true);
            navigationRequestPerformer.PerformNavigation(
                ViewNames.UndoRedoButtonControl,
                "UndoRedoButtonControlRegion",
                null,
                true);
            navigationRequestPerformer.PerformNavigation(
                "MessageServiceControl",
                "MessageServiceRegion",
                null,
                true);
            navigationRequestPerformer.PerformNavigation(
                "SecureDeviceAccessInstantControl",
                "ToolsRegion",
                null,
                true);
            navigationRequestPerformer.PerformNavigation(
                ViewNames.QuickNavigationControl,
                "QuickNavigationControlRegion",
                null,
                true);
        }
    }
}
