using System;
using System.Linq;
using System.Windows.Input;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Assistant;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Mvvm;
using Prism.Regions;

namespace Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.ComponentAndConsumerConfiguration
{
    /// <summary>
    /// Represents the viewmodel of the configruation step
    /// </summary>
    internal class AssistantConfigurationStepViewModel : NotifyBindableBase, IAssistantConfigurationStepViewModel
    {
        private readonly IBuildingZoomViewSelectionObserver sidebarService;
        private readonly INextComponentHandler nextComponentHandler;
        private readonly Lazy<IAssistant> assistant;
        private readonly IBuildingZoomViewModel buildingZoomViewModel;
        private PropertyObserver<IAssistantConfigurationStep> configurationStepObservation;
        /// <summary>
        /// Initializes a new instance of the <see cref="AssistantConfigurationStepViewModel" /> class.
        /// </summary>
        /// <param name="selectionObserver"></param>
        /// <param name="nextComponentHandler"></param>
        /// <param name="assistant"></param>
        /// <param name="buildingZoomViewModel"></param>
        public AssistantConfigurationStepViewModel(IBuildingZoomViewSelectionObserver selectionObserver, INextComponentHandler nextComponentHandler, Lazy<IAssistant> assistant, IBuildingZoomViewModel buildingZoomViewModel)
        {
            sidebarService = selectionObserver;
            this.nextComponentHandler = nextComponentHandler;
            this.assistant = assistant;
            this.buildingZoomViewModel = buildingZoomViewModel;
            NextComponentCommand = new RelayCommand(ShowNextComponent);
            NextComponentIsDefault = true;
        }

        /// <summary>
        /// Gets a command to show the next option for configuration
        /// </summary>
        public ICommand NextComponentCommand { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether there is a next configuration or step option for the user or not
        /// </summary>
        public bool NextComponentIsDefault
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Gets a workspace path where the configuration step will be placed
        /// </summary>
        public string BuildingZoomViewRegionName
        {
            get { return "AssistantConfigureComponentsAndConsumerBuilding"; }
        }

        /// <summary>
        /// Gets called when automatic navigation is done
        /// </summary>
        /// <param name="navigationContext"></param>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            ObserveConfigurationStep();
        }

        /// <summary>
        /// Determines if the navigation target is the target itself
        /// </summary>
        /// <param name="navigationContext"></param>
        /// <returns></returns>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// Gets called when navigating from the current step to another one
        /// </summary>
        /// <param name="navigationContext"></param>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Only the view name of the target is compared, so any query string on the target URI
            // does not affect the decision.
            var navigationTargetName = navigationContext.Uri.GetViewName();

            // Moving to the component or device sidebar keeps this step active, so the sidebar
            // registration and the step observation stay alive; any other target ends the step and
            // releases both.
            if (navigationTargetName != ViewNames.SyriTroComponentSidebarView && navigationTargetName != ViewNames.SyriTroDeviceSideBarView)
            {
                sidebarService.UnregisterSidebar();

                UnRegisterConfigurationStepObservation();
            }
        }

        /// <summary>
        /// Determines if the step needs an initial navigation to.
        /// </summary>
        /// <returns></returns>
        public bool NeedsInitialNavigation()
        {
            // This throws if the assistant holds no configuration step, because the result of the
            // lookup is dereferenced without a null check.
            return GetAssistantConfigurationStep().NoComponentConfigured;
        }

        /// <summary>
        /// Navigates to the model root
        /// </summary>
        public void Navigate(bool withoutBreadCrumb)
        {
            // Zooming to the root without a selected item shows the whole building as the starting
            // view of the step.
            var rootId = buildingZoomViewModel.GetRootId();
            buildingZoomViewModel.ZoomInWithOutSelectedItem(rootId, withoutBreadCrumb);
        }

        private void UnRegisterConfigurationStepObservation()
        {
            // The observation is created only when a configuration step exists, so it can still be
            // null here.
            configurationStepObservation?.Dispose();
        }

        private void ShowNextComponent(object obj)
        {
            nextComponentHandler.Execute();
        }

        private void ObserveConfigurationStep()
        {
            // Each navigation to this view creates a new observation and replaces the field, so
            // the previous one is no longer reachable through it once this runs again.
            var configurationStep = GetAssistantConfigurationStep();
            if (configurationStep != null)
            {
                // The final true argument is passed so that the flag can follow
                // AllComponentsConfigured from the start instead of waiting for its first change.
                configurationStepObservation =
                    PropertyObserverFactory.CreateStatic<IAssistantConfigurationStep>(configurationStep, nameof(configurationStep.AllComponentsConfigured), OnConfigurableComponentsChanged, true);
            }
        }
        private IAssistantConfigurationStep GetAssistantConfigurationStep()
        {
            // The first configuration step is used, or null if the assistant has none; callers
            // must handle both cases.
            return assistant.Value.Steps.OfType<IAssistantConfigurationStep>().FirstOrDefault();
        }

        private void OnConfigurableComponentsChanged(IAssistantConfigurationStep step)
        {
            // Once every component is configured, the next-component button stops being the
            // default button.
            NextComponentIsDefault = !step.AllComponentsConfigured;
        }
    }
}
