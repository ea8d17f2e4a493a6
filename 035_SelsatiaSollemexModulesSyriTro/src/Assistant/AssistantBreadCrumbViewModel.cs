/*
 * Builds the breadcrumb of assistant steps, one view model per IAssistantStep, created on first
 * demand through the injected factory. After creation, and again whenever a step's IsNecessary
 * changes or an AssistantStepCompletionChangedEvent arrives, every step's Enabled flag and display
 * Index are recomputed. Enabled gates each step on the completion of all earlier steps, while
 * Index numbers only the necessary steps. A ShowAssistantStepEvent passes the shown step to every
 * view model's Activate, and builds the list first if it does not exist yet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Assistant;
using Selsatia.Sollemex.Core.EndUserDoc;
using Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.ComponentAndConsumerConfiguration;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Infrastructure.Assistant;
using Selsatia.Sollemex.Universal.Mvvm;
using Prism.Events;

namespace Selsatia.Sollemex.Modules.SyriTro.Assistant
{
    [EndUserDocumentation("0.4_-_Programming/SelsatiaTool/ConsumerConfiguration/06_3.2.3_Binding_the_Actuators")]
    internal class AssistantBreadCrumbViewModel : NotifyBindableBase, IAssistantBreadCrumbViewModel
    {
        [NotNull]
        private readonly Func<IAssistantStep, IAssistantStepViewModel> createItemViewModel;

        /// <summary>
        /// Deferred so the step view models are not built until the view reads Steps or a step is
        /// shown; completion events that arrive earlier are dropped by the Lazy overload of
        /// UpdateSteps.
        /// </summary>
        [NotNull]
        private readonly Lazy<IAssistantStepViewModel[]> steps;

        public AssistantBreadCrumbViewModel(
            [NotNull] IAssistant assistant,
            [NotNull] Func<IAssistantStep, IAssistantStepViewModel> createItemViewModel,
            [CanBeNull] IEventAggregator aggregator)
        {
            this.createItemViewModel = createItemViewModel;
            this.steps = new Lazy<IAssistantStepViewModel[]>(() => this.CreateSteps(assistant.Steps));

            // The aggregator may be null, in which case no events are received and the breadcrumb
            // only updates when a step's IsNecessary changes.
            aggregator?.GetEvent<ShowAssistantStepEvent>()?.Subscribe(this.OnShowStep);
            aggregator?.GetEvent<AssistantStepCompletionChangedEvent>()?.Subscribe(this.OnStepCompletionEvent);
        }

        public IEnumerable<IAssistantStepViewModel> Steps => this.steps.Value;

        /// <summary>
        /// Recomputes only when the array already exists, so a completion or IsNecessary event
        /// never forces creation of the step view models.
        /// </summary>
        private void UpdateSteps(Lazy<IAssistantStepViewModel[]> lazy)
        {
            if (lazy.IsValueCreated)
            {
                this.UpdateSteps(lazy.Value);
            }
        }

        [NotNull]
        [ItemNotNull]
        private IAssistantStepViewModel[] CreateSteps([NotNull] IEnumerable<IAssistantStep> assistantSteps)
        {
            var stepViewModels = assistantSteps.Select((step, index) => this.CreateItemViewModel(step)).ToArray();
            // Enabled and Index are set before the observers are registered, so the initial state
            // does not wait for any IsNecessary notification.
            this.UpdateSteps(stepViewModels);
            this.ObserveSteps(stepViewModels);

            return stepViewModels;
        }

        private void ObserveSteps([NotNull] [ItemNotNull] IAssistantStepViewModel[] assistantStepViewModels)
        {
            foreach (IAssistantStepViewModel obj in assistantStepViewModels)
            {
                // The false argument means the handler does not run on registration, unlike the
                // observer in the bottom control; CreateSteps has already done the initial update.
                PropertyObserverFactory.CreateStatic(obj, nameof(IAssistantStepViewModel.IsNecessary), this.OnIsNecessaryChanged, false).Register(this);
            }
        }

        private void OnIsNecessaryChanged([NotNull] IAssistantStepViewModel viewModel)
        {
            this.UpdateSteps(this.steps);
        }

        private void OnStepCompletionEvent()
        {
            this.UpdateSteps(this.steps);
        }

        private void OnShowStep([NotNull] IAssistantStep step)
        {
            // Goes through Value, so a show event builds the step list if no one has read Steps
            // yet; every view model receives the step, not only the one that matches it.
            this.steps.Value.ForEach(viewModel => viewModel.Activate(step));
        }

        /// <summary>
        /// isEnabled accumulates with &amp;=, so once any earlier step is incomplete every later
        /// step stays disabled; for i = 0, ElementAtOrDefault(-1) yields null and ?? true keeps the
        /// first step enabled. Example: A completed, B incomplete, C gives A enabled, B enabled
        /// because A is complete, and C disabled because B is not.
        /// </summary>
        private void UpdateSteps([NotNull] IAssistantStepViewModel[] stepViewModels)
        {
            bool isEnabled = true;
            int currentIndex = 0;
            for (int i = 0; i < stepViewModels.Count(); i++)
            {
                IAssistantStepViewModel currentStepViewModel = stepViewModels.ElementAt(i);
                isEnabled &= stepViewModels.ElementAtOrDefault(i - 1)?.IsCompleted ?? true;
                currentStepViewModel.Enabled = isEnabled;

                // Index counts only necessary steps, starting at 1, and steps that are not
                // necessary keep whatever Index they had. Example: A necessary, B not necessary, C
                // necessary gives A 1, C 2, and B unchanged.
                if (currentStepViewModel.IsNecessary)
                {
                    currentStepViewModel.Index = ++currentIndex;
                }
            }
        }

        [NotNull]
        private IAssistantStepViewModel CreateItemViewModel(IAssistantStep step)
        {
            return this.createItemViewModel.Invoke(step);
        }
    }
}
