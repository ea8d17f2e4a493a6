/*
 * Project view-model incarnator that also tracks which project tab is selected. On navigation the
 * base class runs first. The tab index is then taken from the optional SelectedTab navigation
 * parameter, and index 0 is shifted to 1 when the project scope tab is hidden, so the hidden tab
 * is never selected by default.
 */
using System;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.ViewModelIncarnation;
using Selsatia.Sollemex.Core.Ui.Interfaces.Project;
using Selsatia.Sollemex.Core.Ui.Interfaces.Service;
using Prism.Regions;
using System.Globalization;

namespace Selsatia.Sollemex.Core.Ui.Project
{
    public class ProjectViewModelIncarnator : ViewModelIncarnator<IProjectViewModel, IProjectModel>, IProjectViewModelIncarnator
    {
        private readonly IProjectSettingsVisibilityProvider projectSettingsVisibilityService;
        private int selectedIndex;

        public ProjectViewModelIncarnator(Func<IProjectModel, IProjectViewModel> createViewModel, IObjectCacheFacade objectCache, IProjectSettingsVisibilityProvider projectSettingsVisibilityService)
            : base(createViewModel, objectCache)
        {
            this.projectSettingsVisibilityService = projectSettingsVisibilityService;
        }

        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                // PropertyChanged is raised only on an actual change, so navigating again to the
                // same tab does not notify bindings.
                if (value == selectedIndex)
                {
                    return;
                }

                selectedIndex = value;
                RaisePropertyChanged();
            }
        }

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            base.OnNavigatedTo(navigationContext);
            // The base navigation handling runs first, then the tab index is applied.
            SelectedIndex = CalculateSelectedIndex(navigationContext);
        }

        private int CalculateSelectedIndex(NavigationContext navigationContext)
        {
            var scopeHidden = !projectSettingsVisibilityService.ShowProjectScopeTab;
            int selectedTabIndex = TryGetSelectedIndexFromNavigation(navigationContext, out var navigationIndex) ? navigationIndex : 0;
            // Examples: with no parameter and the scope tab hidden the result is 1; SelectedTab
            // "2" gives 2 either way; SelectedTab "x" falls back to 0, or to 1 when hidden. Other
            // values such as -1 pass through unchanged.
            return scopeHidden && selectedTabIndex == 0 ? 1 : selectedTabIndex;
        }

        private bool TryGetSelectedIndexFromNavigation(NavigationContext navigationContext, out int navigationIndex)
        {
            // The parameter may be missing or of any type. Its string form is parsed with the
            // invariant culture, so only integer text with an optional sign and surrounding white
            // space is accepted.
            var tabNumberString = navigationContext.Parameters["SelectedTab"]?.ToString();

            if (tabNumberString != null && int.TryParse(tabNumberString, NumberStyles.Integer, CultureInfo.InvariantCulture, out var tabNumber))
            {
                navigationIndex = tabNumber;
                return true;
            }

            navigationIndex = 0;
            return false;
        }
    }
}
