/*
 * Drives an assistant session from Prism region navigation. Navigating to the view resets the
 * navigation history and subscribes to building zoom view navigation. It then runs every view
 * configuration, attaches every step, marks the mode as assistant running and requests the first
 * configuration step, all inside a persistence-suppression scope. Navigating away or a
 * ClosingProjectEvent undoes this through ResetAssistant, which clears the history, drops the
 * subscription, detaches the steps and clears the running flag. The instance is kept alive and
 * reused for every navigation request, so the same steps are attached and detached again across
 * sessions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Assistant;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.ComponentAndConsumerConfiguration;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Extensions;
using Prism.Events;
using Prism.Regions;

namespace Selsatia.Sollemex.Modules.SyriTro.Assistant
{
    public class AssistantContainerViewModel : IAssistantContainerViewModel, INavigationAware, IRegionMemberLifetime
    {
        [NotNull]
        private readonly IAssistant assistant;

        [NotNull]
        private readonly IEnumerable<IViewConfiguration> allConfigurations;

        [NotNull]
        private readonly IAssistantStateModelProvider assistantStateModelProvider;

        /// <summary>
        /// Opens a scope that ends when it is disposed. It may be null, in which case the using
        /// below runs with no scope, since C# permits a null resource.
        /// </summary>
        [CanBeNull]
        private readonly Func<bool, IAssistantNavigationState> suppressStatePersistence;

        [NotNull]
        private readonly IBuildingZoomViewNavigationEventSubscription navigationSubscription;

        [NotNull]
        private readonly IObvobexMode mode;

        [NotNull]
        private readonly INavigationHistory navigationHistory;

        [NotNull]
        private readonly IAssistantStepNavigationRequest assistantStepNavigationRequest;

        public AssistantContainerViewModel(
            IAssistant assistant,
            IEnumerable<IViewConfiguration> allConfigurations,
            IAssistantStateModelProvider assistantStateModelProvider,
            Func<bool, IAssistantNavigationState> suppressStatePersistence,
            IBuildingZoomViewNavigationEventSubscription navigationService1,
            INavigationHistory navigationHistory,
            IObvobexMode mode,
            IEventAggregator eventAggregator,
            IAssistantStepNavigationRequest assistantStepNavigationRequest)
        {
            this.assistant = assistant;
            this.allConfigurations = allConfigurations;
            this.assistantStateModelProvider = assistantStateModelProvider;
            this.suppressStatePersistence = suppressStatePersistence;
            this.navigationSubscription = navigationService1;
            this.navigationHistory = navigationHistory;
            this.mode = mode;
            this.assistantStepNavigationRequest = assistantStepNavigationRequest;

            // A project closing while the assistant is open gets the same teardown as navigating
            // away, so ResetAssistant can run on either path.
            eventAggregator?.GetEvent<ClosingProjectEvent>()?.Subscribe(_ => this.ResetAssistant());
        }

        /// <summary>
        /// Prism keeps this region member instead of removing it when it is deactivated.
        /// </summary>
        public bool KeepAlive => true;

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            this.navigationHistory.ResetHistory();
            this.navigationSubscription.Subscribe();

            // Configuration, attaching and the initial step request run with true passed to the
            // suppression factory; the scope is disposed when the block exits, even on exceptions.
            using (this.suppressStatePersistence?.Invoke(true))
            {
                this.allConfigurations.ForEach(configuration => configuration.Configure());
                this.assistant.Steps.ForEach(step => step.Attach());

                // Set before the target step is requested, so code that reacts to the step change
                // already sees the assistant as running; the bottom control mirrors this flag.
                this.mode.AssistantRunning = true;
                this.NavigateToTargetStep();
            }
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Always true, so Prism reuses this instance for every navigation to the view rather
            // than creating a new one.
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            this.ResetAssistant();
        }

        public void ResetAssistant()
        {
            this.navigationHistory.ResetHistory();
            this.navigationSubscription.Unsubscribe();
            this.assistant.Steps.ForEach(step => step.Detach());
            this.mode.AssistantRunning = false;
        }

        private void NavigateToTargetStep()
        {
            // The request receives null when the assistant has no configuration step.
            this.assistantStepNavigationRequest.Execute(this.GetDefaultStep());
        }

        /// <summary>
        /// Picks the step whose Name equals the persisted ActiveStep, or the first step when
        /// nothing matches or no properties exist. A user step is never resumed; the first
        /// configuration step is returned instead. Example: ActiveStep names a user step, so
        /// GetDefaultStep is used; ActiveStep names an unknown step, so the first step is returned
        /// unless that is itself a user step.
        /// </summary>
        [CanBeNull]
        private IAssistantStep GetPersistedStepOrDefault()
        {
            var properties = this.assistantStateModelProvider.GetAssistantStateProperties();
            var step = this.assistant.Steps?.FirstOrDefault(assistantStep => assistantStep.Name == properties?.ActiveStep) ?? this.assistant.Steps?.FirstOrDefault();
            if (!this.IsUserStep(step))
            {
                return step;
            }

            return this.GetDefaultStep();
        }

        [CanBeNull]
        private IAssistantStep GetDefaultStep()
        {
            // Null when Steps is null or holds no IAssistantConfigurationStep.
            return this.assistant.Steps?.FirstOrDefault(this.IsDefault);
        }

        private bool IsDefault(IAssistantStep step)
        {
            return step is IAssistantConfigurationStep;
        }

        private bool IsUserStep(IAssistantStep step)
        {
            return step is IAssistantUserStep;
        }
    }
}
