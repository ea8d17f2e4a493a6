/*
 * Opens license management from a clean navigation state. The history is cleared, the current
 * project is opened in the middle region, and the license manager view is then requested in that
 * same region.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using System.Diagnostics.CodeAnalysis;

namespace Selsatia.Sollemex.Core.Navigation
{
    [ExcludeFromCodeCoverage]
    internal class LicenseManagementNavigator : ILicenseManagementNavigator
    {
        private readonly INavigationRequestPerformer navigationRequestPerformer;
        private readonly INavigationHistory navigationHistory;
        private readonly ICurrentProjectProvider currentProjectProvider;

        public LicenseManagementNavigator(
            INavigationRequestPerformer navigationRequestPerformer,
            INavigationHistory navigationHistory,
            ICurrentProjectProvider currentProjectProvider)
        {
            this.navigationRequestPerformer = navigationRequestPerformer;
            this.navigationHistory = navigationHistory;
            this.currentProjectProvider = currentProjectProvider;
        }

        public void Execute()
        {
            // Cleared first so the two requests below start a new history instead of stacking on
            // earlier entries.
            this.navigationHistory.ResetHistory();
            IIdObject projectId = this.currentProjectProvider.GetCurrentProjectId();
            this.navigationRequestPerformer.PerformNavigation("OpenedProject", CoreViewConstants.MiddleRegion, projectId);
            // Issued after the project view, so this request is handled last for the middle
            // region.
            this.navigationRequestPerformer.PerformNavigation(ViewNames.LicenseManagerView, CoreViewConstants.MiddleRegion);
        }
    }
}
