/*
 * Provides the back entry of the quick navigation, choosing between the alarm overview, the logic
 * overview and the project overview from the shape of the navigation history's breadcrumb list.
 * The constructor computes the type once, and an observer recomputes it on each breadcrumb change.
 * DisplayName and IsAvailable are refreshed only when the computed type differs from the stored
 * one. When the breadcrumbs stop matching the expected shape, the previous type is remembered, so
 * the open command can still return to the alarm or logic overview.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Universal.Infrastructure;


namespace Selsatia.Sollemex.Core.Ui.Navigation
{
    using Resources = Selsatia.Sollemex.Resources.Resources;
    public class QuickNavigationBackViewModel : NotifyBindableBase, IQuickNavigationBackViewModel
    {
        private readonly INavigationHistory navigationHistory;

        private readonly INavigationRequestPerformer navigationRequestPerformer;

        private readonly IApplicationSettingsRepository<IApplicationSettingsModel> applicationSettingsRepository;

        /// <summary>
        /// Null only until the constructor's first computation. Null never equals a computed value,
        /// so that first pass always sets DisplayName and IsAvailable.
        /// </summary>
        private BackNavigationType? currentNavigationType;

        /// <summary>
        /// Written only by GetCurrentNavigationType when the history no longer matches, and cleared
        /// after the open command navigates.
        /// </summary>
        private BackNavigationType? lastNavigationTypeBeforeReset;

        public QuickNavigationBackViewModel(INavigationHistory navigationHistory, INavigationRequestPerformer navigationRequestPerformer, IApplicationSettingsRepository<IApplicationSettingsModel> applicationSettingsRepository)
        {
            this.navigationHistory = navigationHistory;
            this.navigationRequestPerformer = navigationRequestPerformer;
            OpenCommand = new RelayCommand(ignored => RunOpenCommand());
            IsVisible = true;
            this.applicationSettingsRepository = applicationSettingsRepository;
            // Runs before the observer is registered, so the initial state is set even if the
            // breadcrumbs never change.
            SetCurrentNavigationType();
            new CollectionObserverFactory()
                .Observe(navigationHistory.BreadcrumbItems)
                .OnChangeDo(OnNavigationHistoryChanged)
                .Register(this);
        }

        public bool NavigationlessItem => false;

        public string ItemKey => "QuickNavigationNavigateBack";

        public string Grouping => null;

        public int SortId => 0;

        public string DisplayName { get => Get<string>(); private set => Set(value); }

        public ICommand OpenCommand { get; }

        public bool IsVisible { get => Get<bool>(); private set => Set(value); }

        public bool IsAvailable { get => Get<bool>(); private set => Set(value); }

        public string Icon1ResourceKey => "SelsatiaIconGeneralBack";

        public bool ShowIcon2 => false;

        public string Icon2ResourceKey => null;

        /// <summary>
        /// Navigates only for AlarmOverview or LogicOverview, or for None when one of those types
        /// was remembered. Both checks run in order, but at most one of them navigates. The current
        /// type holds only one value, and the first branch clears the remembered type before the
        /// second reads it.
        /// </summary>
        private void RunOpenCommand()
        {
            if (currentNavigationType.Equals(BackNavigationType.AlarmOverview) ||
                (currentNavigationType.Equals(BackNavigationType.None) && lastNavigationTypeBeforeReset.HasValue && lastNavigationTypeBeforeReset.Equals(BackNavigationType.AlarmOverview)))
            {
                navigationRequestPerformer.PerformNavigation(ViewNames.AlarmSystemContainer, RegionNames.MiddleRegion);
                lastNavigationTypeBeforeReset = null;
            }

            if (currentNavigationType.Equals(BackNavigationType.LogicOverview) || (currentNavigationType.Equals(BackNavigationType.None) && lastNavigationTypeBeforeReset.HasValue && lastNavigationTypeBeforeReset.Equals(BackNavigationType.LogicOverview)))
            {
                // The logic editor view receives the Id of the stored LogicEditorSettings as its
                // navigation parameter.
                var logicSettings = applicationSettingsRepository.GetApplicationSetting("LogicEditorSettings");
                navigationRequestPerformer.PerformNavigation(ViewNames.LogicEditorContainer, RegionNames.MiddleRegion, logicSettings.Id);
                lastNavigationTypeBeforeReset = null;
            }
        }

        private void OnNavigationHistoryChanged(NotifyCollectionChangedEventArgs obj)
        {
            SetCurrentNavigationType();
        }

        private void SetCurrentNavigationType()
        {
            // GetCurrentNavigationType must run before currentNavigationType is reassigned,
            // because it reads the old value when it records the remembered type.
            var newNavigationType = GetCurrentNavigationType();
            if (newNavigationType.Equals(currentNavigationType)) return;

            currentNavigationType = newNavigationType;
            SetBackNavigationName();
            SetIsAvailable();
        }

        /// <summary>
        /// ProjectOverview and None both get the project overview text; None also makes the entry
        /// unavailable.
        /// </summary>
        private void SetBackNavigationName()
        {
            if (currentNavigationType.Equals(BackNavigationType.AlarmOverview))
            {
                DisplayName = Resources.QuickNavigationBackToAlarmOverview;
                return;
            }

            if (currentNavigationType.Equals(BackNavigationType.LogicOverview))
            {
                DisplayName = Resources.QuickNavigationBackToLogicOverview;
                return;
            }
            DisplayName = Resources.QuickNavigationBackToProjectOverview;
        }

        private void SetIsAvailable()
        {
            IsAvailable = currentNavigationType.Equals(BackNavigationType.None) == false;
        }

        /// <summary>
        /// Reads entries 0 and 1 of BreadcrumbItems, each of which must be in MiddleRegion. Entry 0
        /// must start with the opened project view, and entry 1 picks the type. For example,
        /// [OpenedProject..., AlarmSystemContainer..., any] gives AlarmOverview. The same first two
        /// entries alone give ProjectOverview, because the alarm and logic cases need at least
        /// three entries. A single matching entry gives None.
        /// </summary>
        private BackNavigationType GetCurrentNavigationType()
        {
            //By now.. this should be enough to check if the wanted entries are there (QuickNavigationBackViewModel is DataContext for QuickNavigationBackView).
            string viewRegion = RegionNames.MiddleRegion;
            string rootView = ViewNames.OpenedProject;
            string alarmView = ViewNames.AlarmSystemContainer;
            string logicView = ViewNames.LogicEditorContainer;

            //If a breadCrumb is here ...
            if (navigationHistory.BreadcrumbItems.Count >= 1)
            {
                var currentBreadCrumb = navigationHistory.BreadcrumbItems.FirstOrDefault();
                //...from the right region and the right start...
                if (currentBreadCrumb != null &&
                    currentBreadCrumb.Entry.RegionName.Equals(viewRegion) &&
                    currentBreadCrumb.Entry.NavigationUri.ToString().StartsWith(rootView))
                {
                    if (navigationHistory.BreadcrumbItems.Count >= 2)
                    {
                        var previousBreadCrumb = navigationHistory.BreadcrumbItems[1];
                        if (previousBreadCrumb != null && previousBreadCrumb.Entry.RegionName.Equals(viewRegion))
                        {
                            //...then you have two steps in history and if the current is in the right region..
                            if (previousBreadCrumb.Entry.NavigationUri.ToString().StartsWith(alarmView) && navigationHistory.BreadcrumbItems.Count >= 3)
                            {
                                //..then you are currently on the module overview and the second entry is the alarm overview - so this on is BackNavigationType.AlarmOverview 
                                return BackNavigationType.AlarmOverview;
                            }

                            if (previousBreadCrumb.Entry.NavigationUri.ToString().StartsWith(logicView) && navigationHistory.BreadcrumbItems.Count >= 3)
                            {
                                //..then you are currently on the module overview and the second entry is the logic overview - so this on is BackNavigationType.LogicOverview 
                                return BackNavigationType.LogicOverview;
                            }

                            // Reached when entry 1 is in MiddleRegion but is neither the alarm nor
                            // the logic view, or is one of them with only two entries present.
                            return BackNavigationType.ProjectOverview;
                        }
                    }

                    //If the first breadCrumb is from the right region and there is only one breadCrumb then you are currently on the project overview page -> no back are possible.
                    if (navigationHistory.BreadcrumbItems.Count == 1)
                    {
                        // This None leaves the remembered type untouched.
                        return BackNavigationType.None;
                    }

                    //In the last case... if the viewRegion from currentBreadCrumb is right so just return BackNavigationType.ProjectOverview
                    return BackNavigationType.ProjectOverview;
                }
            }

            // This side effect covers the non-matching case, including an empty history. Here
            // currentNavigationType still holds the previous result. So AlarmOverview followed by
            // an emptied history stores AlarmOverview and then returns None. At construction the
            // stored value is null, which also passes the check and keeps the remembered type
            // null.
            if (currentNavigationType != BackNavigationType.None)
                lastNavigationTypeBeforeReset = currentNavigationType;
            return BackNavigationType.None;
        }
    }
}
