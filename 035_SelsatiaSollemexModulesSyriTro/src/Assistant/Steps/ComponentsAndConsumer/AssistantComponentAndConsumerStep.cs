/*
 * Tracks whether the components-and-consumer assistant step is complete. The step is complete only
 * while the component provider holds at least one component and the function service returns at
 * least one function. Attach subscribes to both collections and then computes completion once.
 * Each later change refreshes the matching flag, recomputes completion and publishes
 * AssistantStepCompletionChangedEvent only when the value flips. Detach clears the inherited weak
 * listener collection. The other members return fixed names, resource texts and flags describing
 * the step, and ShowCanLeaveDialog hands off to the hint factory.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Assistant;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.ComponentAndConsumerConfiguration;
using Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.Hints;
using Selsatia.Sollemex.Modules.Visualization.Contracts.Service;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Infrastructure.Assistant;
using Prism.Events;
using Selsatia.Sollemex.Resources;

namespace Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.ComponentsAndConsumer
{
    internal class AssistantComponentAndConsumerStep : Selsatia.Sollemex.Universal.Mvvm.NotifyBindableBase, Selsatia.Sollemex.Core.Contracts.Assistant.IAssistantStep, INotifyPropertyChanged, Selsatia.Sollemex.Core.Contracts.Assistant.IComponentAware, IConfigurationHint
    {
        private readonly IAssistant assistant;
        private readonly IEventAggregator eventAggregator;
        private readonly IFunctionService functionService;
        private readonly IComponentProvider componentsProvider;
        private readonly IAssistantComponentsAndConsumerHintFactory dialogFactory;
        /// <summary>
        /// Cached results of the last check of each collection. Both start false and are only
        /// meaningful after Attach has run.
        /// </summary>
        private bool anyGenericComponents;
        private bool anyConsumers;

        public string IntroductionTitle
        {
            get;
        } = Selsatia.Sollemex.Resources.Resources.AssistantIntroductionDialogTitleComponentAndConsumers;

        public string IntroductionDescription
        {
            get;
        } = Selsatia.Sollemex.Resources.Resources.AssistantIntroductionDialogDescriptionComponentsAndConsumer;

        public AssistantComponentAndConsumerStep(IAssistant assistant, IEventAggregator eventAggregator, IFunctionService functionService, IComponentProvider componentsProvider, IAssistantComponentsAndConsumerHintFactory dialogFactory)
        {
            this.assistant = assistant;
            this.eventAggregator = eventAggregator;
            this.functionService = functionService;
            this.componentsProvider = componentsProvider;
            this.dialogFactory = dialogFactory;
        }

        public string Header
        {
            get
            {
                return Selsatia.Sollemex.Resources.Resources.AssistantStepHeaderComponentsAndConsumer;
            }
        }

        public string Name
        {
            get
            {
                return "ComponentAndConsumer";
            }
        }

        public string ViewName
        {
            get
            {
                return Selsatia.Sollemex.Universal.Infrastructure.AssistantNames.Views.ComponentsAndConsumer;
            }
        }

        public string PurposeText
        {
            get
            {
                return Selsatia.Sollemex.Resources.Resources.AssistantComponentsAndConsumerStepPurpose;
            }
        }

        public string CompletionRestrictionAdviceHeader
        {
            get
            {
                return Selsatia.Sollemex.Resources.Resources.AssistantStepRequiresCompletionHeaderComponentsAndConsumer;
            }
        }

        public string IntroductionVideoSource
        {
            get
            {
                return "IntroductionComponentsAndConsumer.mp4";
            }
        }

        public string CompletionRestrictionAdvice
        {
            get
            {
                return Selsatia.Sollemex.Resources.Resources.AssistantStepRequiresCompletionContentComponentsAndConsumer;
            }
        }

        public bool ShowComponents
        {
            get
            {
                return true;
            }

        }

        /// <summary>
        /// Kept through the base class's Get/Set, and only UpdateCompletion assigns it.
        /// </summary>
        public bool IsCompleted
        {
            get
            {

                return Get<bool>();
            }
            private set
            {
                Set(value);
            }
        }

        public bool IsNecessary
        {
            get
            {
                return true;
            }
        }

        public void Show()
        {
            this.assistant.Show(this);
        }

        public void Attach()
        {
            // Both observers set their flags before UpdateCompletion runs, so completion is
            // evaluated once with both flags current rather than once per collection.
            ObserveDevicesAndSyriTroCollections();
            UpdateCompletion();
        }

        public void Detach()
        {
            // Clears the inherited weak listener collection; calling Attach again creates fresh
            // observers.
            this.WeakEventListenerCollection.DisposeItemsAndClear();
        }

        public IResult ShowCanLeaveDialog()
        {
            // The result comes straight from the hint factory, and this step adds no logic of its
            // own.
            return dialogFactory.ShowHint();
        }

        void ObserveDevicesAndSyriTroCollections()
        {
            ObserveConsumer();
            ObserveSyriTroComponents();
        }

        private void ObserveConsumer()
        {
            Observe(GetConsumers(), OnConsumerCollectionChanged);
        }


        private void OnConsumerCollectionChanged(IEnumerable<IServiceObject> collection)
        {
            // The whole collection is checked again on every change. Any() stops at the first
            // element, so only an empty collection gives false.
            anyConsumers = collection.Any();
        }

        private IObservableCollection<IServiceObject> GetConsumers()
        {
            return functionService.GetFunctions();
        }

        private void ObserveSyriTroComponents()
        {
            Observe(GetSyriTroComponents(), OnSyriTroComponentCollectionChanged);
        }

        private IObservableCollection<IServiceObject> GetSyriTroComponents()
        {
            return componentsProvider.Components;
        }

        private void OnSyriTroComponentCollectionChanged(IEnumerable<IServiceObject> collection)
        {
            anyGenericComponents = collection.Any();
        }

        /// <summary>
        /// The change handler ignores the change details, passes the whole collection to the
        /// callback and then recomputes completion. The callback also runs once right after
        /// registration so the flag matches the current contents. That first call does not run
        /// UpdateCompletion, which Attach runs afterwards.
        /// </summary>
        void Observe(IObservableCollection<IServiceObject> collection, Action<IEnumerable<IServiceObject>> onCollectionChanged)
        {
            new CollectionObserverFactory().Observe(collection).OnChangeDo(ignore =>
            {
                onCollectionChanged.Invoke(collection);
                UpdateCompletion();
            }).Register(this);
            onCollectionChanged.Invoke(collection);
        }

        void UpdateCompletion()
        {
            // Example: two components and no functions give false. Adding a function sets
            // anyConsumers, this becomes true, IsCompleted flips and the event is published once.
            // Later changes that keep the same result publish nothing, and a null event aggregator
            // only skips the publish.
            var complete = anyGenericComponents && anyConsumers;
            if (complete != IsCompleted)
            {
                IsCompleted = complete;
                eventAggregator?.GetEvent<AssistantStepCompletionChangedEvent>().Publish();
            }
        }
    }
}
