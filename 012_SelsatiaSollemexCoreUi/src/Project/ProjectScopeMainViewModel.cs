/*
 * Builds the list of per-system scope setting controls shown on the project scope tab. At
 * construction it asks the dependency service which systems are offered and keeps the injected
 * scope views whose system view model belongs to one of them. Each kept view is paired with the
 * further-setting view of the same system type and wrapped through the injected creator. The
 * results are sorted by SortIndex and stored once. UpdateViewModels later only refreshes view data
 * and never rebuilds that list, and tab visibility is read once from the visibility provider.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
using Selsatia.Sollemex.Core.Ui.Interfaces.Project;
using Selsatia.Sollemex.Core.Ui.Interfaces.Service;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Mvvm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace Selsatia.Sollemex.Core.Ui.Project
{
    public class ProjectScopeMainViewModel : ValidatableBindableBase, IProjectScopeMainViewModel
    {
        private readonly IEnumerable<IProjectScopeSettingView> projectScopeViews;
        private readonly IEnumerable<IProjectScopeFurtherSettingView> furtherScopeViews;
        private readonly Func<UserControl, IProjectScopeFurtherSettingView, int, IScopeItemSettingsControlViewModel> scopeItemViewModelCreator;
        private readonly ISystemSettingDependencyService systemSettingDependencyService;
        /// <summary>
        /// True only when the view's view model is a system setting view model whose SystemType is
        /// among the offered systems; views with any other view model type are dropped.
        /// </summary>
        private static readonly Func<IProjectScopeSettingView, SystemTypeEnum[], bool> ScopeIsSelected =
        (settingsView, availableSystems) =>
        {
            IProjectScopeSystemSettingViewModel viewModel = settingsView.ViewModel as IProjectScopeSystemSettingViewModel;
            return viewModel != null && availableSystems.Contains(viewModel.SystemType);
        };

        public ProjectScopeMainViewModel(
            IEnumerable<IProjectScopeSettingView> projectScopeViews,
            IEnumerable<IProjectScopeFurtherSettingView> furtherScopeViews,
            Func<UserControl, IProjectScopeFurtherSettingView, int, IScopeItemSettingsControlViewModel> scopeItemViewModelCreator,
            ISystemSettingDependencyService systemSettingDependencyService, IProjectSettingsVisibilityProvider projectSettingsVisibilityService)
        {
            // Starts as an empty list so the property is never null, even when
            // CreateScopeItemControls assigns nothing.
            SettingControlViewModels = new List<IScopeItemSettingsControlViewModel>();

            this.projectScopeViews = projectScopeViews;
            this.furtherScopeViews = furtherScopeViews;
            this.scopeItemViewModelCreator = scopeItemViewModelCreator;
            this.systemSettingDependencyService = systemSettingDependencyService;
            // Read once here, so later changes in the provider do not change this tab's
            // visibility.
            IsVisible = projectSettingsVisibilityService.ShowProjectScopeTab;
            CreateScopeItemControls();
        }
        
        public IEnumerable<IScopeItemSettingsControlViewModel> SettingControlViewModels { get; private set; }

        public string Title => Resources.Resources.ProjectScope;
        public string AutomationId => "ProjectScopeSettings";
        public bool IsVisible { get; }

        public void UpdateViewModels()
        {
            // Refreshes every injected scope view, including those filtered out that have no
            // control in SettingControlViewModels.
            foreach (IProjectScopeSettingView projectScopeSettingView in projectScopeViews)
            {
                projectScopeSettingView.ViewModel.RefreshViewModelData();
            }
        }

        private void CreateScopeItemControls()
        {
            var availableSystems = systemSettingDependencyService.GetSystemsForSelection().ToArray();
            if (availableSystems != null)
            {
                var selectedScopeViews = projectScopeViews.Where(view => ScopeIsSelected(view, availableSystems)).ToArray();
                if (selectedScopeViews != null)
                {
                    // Views whose control or view model lacks the required type yield null and are
                    // dropped. The later OrderBy is stable, so SortIndex values 2, 1, 1 end up as
                    // both 1s in their injected order, then 2.
                    var controlViewModels = selectedScopeViews.Select(CreateScopeItemSettingsControlViewModel).Where(viewModel => viewModel != null);
                    // Materialized once, so the creator runs only a single time per view.
                    SettingControlViewModels = controlViewModels.OrderBy(item => item.SortIndex).ToList();
                }
            }
        }

        private IScopeItemSettingsControlViewModel CreateScopeItemSettingsControlViewModel(IProjectScopeSettingView projectScopeView)
        {
            if (projectScopeView is UserControl settingControl && projectScopeView.ViewModel is IProjectScopeSystemSettingViewModel systemSettingViewModel)
            {
                // Takes the first further-setting view with a matching SystemType; when none
                // matches, null is passed on to the creator.
                IProjectScopeFurtherSettingView furtherScopeView = furtherScopeViews.FirstOrDefault(view => view.SystemType.Equals(systemSettingViewModel.SystemType));
                return scopeItemViewModelCreator(settingControl, furtherScopeView, systemSettingViewModel.SortIndex);
            }

            return null;
        }
    }
}
