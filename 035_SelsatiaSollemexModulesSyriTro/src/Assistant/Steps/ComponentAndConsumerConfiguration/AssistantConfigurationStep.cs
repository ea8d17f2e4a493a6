/*
 * Tracks, as the completion state of the assistant's configuration step, whether every SyriTro
 * component and physical device that needs configuration is configured. Attach creates one
 * observer per item in both observable collections, subscribes to changes in both collections, and
 * computes the initial state. Detach releases those subscriptions and disposes the observers, so
 * tracking resumes only after another Attach. Per-item observers call back into CheckIsCompleted,
 * and collection changes flow through AddOrRemoveObserver; both update the flags and publish
 * AssistantStepCompletionChangedEvent.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Assistant;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Infrastructure.Assistant;
using Prism.Events;

namespace Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.ComponentAndConsumerConfiguration
{
    /// <summary>
    /// The step object for component and consumer configuration; ShowCanLeaveDialog hands the leave
    /// check to the certificate hint factory.
    /// </summary>
    internal class AssistantConfigurationStep : WeakEventListenerHost, IAssistantConfigurationStep, IConfigurationHint
    {
        private readonly IAssistant assistant;
        private readonly IMinimalConfiguration minimalConfiguration;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IComponentProvider componentsProvider;
        private readonly IDevicesCollectionProvider devicesCollectionProvider;
        private readonly IEventAggregator eventAggregator;
        private readonly Func<IComponentModelBase, Action, IRepository, IComponentConnectionsObserver> createComponentConnectionObserver;
        private readonly Func<IPhysicalDeviceModel, Action, IDeviceCredentialsObserver> createDeviceCredentialsObserver;
        private readonly IAssistantCheckDeviceCertificatesHintFactory checkDeviceCertificatesHintFactory;
        /// <summary>
        /// Maps each observed component or device to its observer; a value is null when the
        /// matching factory delegate is null. Dictionary.Add throws on a duplicate key, so an item
        /// must be removed before it can be observed again.
        /// </summary>
        private readonly IDictionary<IServiceObject, IConfigurationItemObserver> configurationItemObservers = new Dictionary<IServiceObject, IConfigurationItemObserver>();
        /// <summary>
        /// Both flags start true, so before Attach the step reports itself completed and reports no
        /// component as configured.
        /// </summary>
        private bool allComponentsConfigured = true;
        private bool noComponentConfigured = true;

        public AssistantConfigurationStep(
            IAssistant assistant,
            IMinimalConfiguration minimalConfiguration,
            IRepositoryFactory repositoryFactory,
            IComponentProvider componentsProvider,
            IDevicesCollectionProvider devicesCollectionProvider,
            IEventAggregator eventAggregator,
            Func<IComponentModelBase, Action, IRepository, IComponentConnectionsObserver> createComponentConnectionObserver,
            Func<IPhysicalDeviceModel, Action, IDeviceCredentialsObserver> createDeviceCredentialsObserver,
            IAssistantCheckDeviceCertificatesHintFactory checkDeviceCertificatesHintFactory)
        {
            this.assistant = assistant;
            this.minimalConfiguration = minimalConfiguration;
            this.repositoryFactory = repositoryFactory;
            this.componentsProvider = componentsProvider;
            this.devicesCollectionProvider = devicesCollectionProvider;
            this.eventAggregator = eventAggregator;
            this.createComponentConnectionObserver = createComponentConnectionObserver;
            this.createDeviceCredentialsObserver = createDeviceCredentialsObserver;
            this.checkDeviceCertificatesHintFactory = checkDeviceCertificatesHintFactory;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// These three strings are read once at construction, unlike Header and PurposeText, which
        /// read the resources on every access.
        /// </summary>
        public string CompletionRestrictionAdvice { get; } = Resources.Resources.AssistantStepRequiresCompletionContentComponentsAndConsumerConfiguration;

        public string IntroductionTitle { get; } = Resources.Resources.AssistantIntroductionDialogTitleComponentConfiguration;

        public string IntroductionDescription { get; } = Resources.Resources.AssistantIntroductionDialogDescriptionComponentConfiguration;

        public string Header => Resources.Resources.AssistantStepHeaderComponentsAndConsumerConfiguration;

        public string Name => "Configuration";

        public string ViewName => AssistantNames.Views.ComponentsAndConsumerConfiguration;

        public string PurposeText => Resources.Resources.AssistantComponentsAndConsumerConfigurationStepPurpose;

        public bool IsCompleted => AllComponentsConfigured;

        public bool IsNecessary => true;

        public bool NoComponentConfigured => noComponentConfigured;

        /// <summary>
        /// True when any physical device lacks credentials content. An entry that is not an
        /// IPhysicalDeviceModel becomes null and counts as unconfigured through device?. and
        /// IsNullOrEmpty. With no devices, Any returns false.
        /// </summary>
        public bool DeviceNotConfigured
        {
            get
            {
                return GetPhysicalDevices()
                    .Select(serviceObject => serviceObject as IPhysicalDeviceModel)
                    .Any(device => string.IsNullOrEmpty(device?.DeviceCredentialsContent));
            }
        }

        public bool AllComponentsConfigured
        {
            get => allComponentsConfigured;
            private set
            {
                // Comparing before storing makes notifications fire only on a real change;
                // IsCompleted is raised too because it mirrors this property.
                var changed = allComponentsConfigured != value;
                allComponentsConfigured = value;
                if (changed)
                {
                    OnPropertyChanged(nameof(AllComponentsConfigured));
                    OnPropertyChanged(nameof(IsCompleted));
                }
            }
        }

        public string CompletionRestrictionAdviceHeader => Resources.Resources.AssistantStepRequiresCompletionHeaderComponentsAndConsumerConfiguration;

        public string IntroductionVideoSource => "IntroductionConfiguration.mp4";

        public void Show()
        {
            assistant.Show(this, false);
        }

        public void Attach()
        {
            CreateComponentObserver();
        }

        public void Detach()
        {
            // The collection subscriptions are released before the item observers, so no later
            // collection change re-adds an observer to the cleared dictionary.
            WeakEventListenerCollection.DisposeItemsAndClear();
            ClearComponentObservers();
        }

        public IResult ShowCanLeaveDialog()
        {
            return checkDeviceCertificatesHintFactory.ShowHint();
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void CreateComponentObserver()
        {
            // The initial pass creates an observer for every existing component and device, and
            // all of them share the one repository opened in AddConfigurationItemObservers.
            var components = GetSyriTroComponents();
            var physicalDevices = GetPhysicalDevices();
            AddConfigurationItemObservers(components.Concat(physicalDevices));

            // Each collection gets its own change subscription, and both route into
            // AddOrRemoveObserver.
            new CollectionObserverFactory().Observe(components).OnChangeDo(AddOrRemoveObserver).Register(this);
            new CollectionObserverFactory().Observe(physicalDevices).OnChangeDo(AddOrRemoveObserver).Register(this);
            // Computes both flags from the current state and publishes the completion event once.
            CheckIsCompleted();
        }

        private void ClearComponentObservers()
        {
            // A value can be null when a factory delegate was null, hence the null-conditional
            // Dispose.
            configurationItemObservers.Values.ForEach(observer => observer?.Dispose());
            configurationItemObservers.Clear();
        }

        /// <summary>
        /// Adjusts observers and flags for one collection change, then publishes the completion
        /// event for every action, including Replace and Move, which the switch leaves unhandled.
        /// </summary>
        private void AddOrRemoveObserver(NotifyCollectionChangedEventArgs changeArgs)
        {
            switch (changeArgs.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    using (var repository = repositoryFactory.CreateRepository())
                    {
                        foreach (IServiceObject item in changeArgs.NewItems)
                        {
                            AddConfigurationItemObserver(item, repository);
                            // The &= can only clear the flag, never set it. Example: the flag is
                            // true and a new item needs configuration but IsConfigured returns
                            // false, so the flag becomes false; an item needing no configuration
                            // leaves it unchanged. This uses the repository-less IsConfigured
                            // overload, and noComponentConfigured is not recomputed here.
                            AllComponentsConfigured &= !minimalConfiguration.NeedsConfiguration(item) || minimalConfiguration.IsConfigured(item);
                        }
                    }

                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (IServiceObject item in changeArgs.OldItems)
                    {
                        RemoveConfigurationItemObserver(item);
                    }

                    // Removing items cannot turn a satisfied All() false, so the full recheck runs
                    // only while the step is incomplete.
                    if (!AllComponentsConfigured)
                    {
                        CheckIsCompleted();
                    }

                    break;
                // Reset re-creates observers for the items currently present in both collections.
                case NotifyCollectionChangedAction.Reset:
                    ClearComponentObservers();
                    AddConfigurationItemObservers(GetSyriTroComponents().Concat(GetPhysicalDevices()));

                    // Unlike Remove, Reset always recomputes both flags.
                    CheckAndSetAllConfigurationItems();
                    break;
            }

            // The null-conditionals let the step run without an event aggregator; CheckIsCompleted
            // uses the same guard.
            eventAggregator?.GetEvent<AssistantStepCompletionChangedEvent>()?.Publish();
        }

        private void RemoveConfigurationItemObserver(IServiceObject configurationItem)
        {
            // Items that were never observed, such as ones that are neither components nor
            // devices, are ignored.
            if (configurationItemObservers.ContainsKey(configurationItem))
            {
                configurationItemObservers[configurationItem].Dispose();
                configurationItemObservers.Remove(configurationItem);
            }
        }

        private void AddConfigurationItemObservers(IEnumerable<IServiceObject> items)
        {
            // One repository serves every observer created in this pass and is disposed after the
            // loop.
            using (var repository = repositoryFactory.CreateRepository())
            {
                foreach (var item in items)
                {
                    AddConfigurationItemObserver(item, repository);
                }
            }
        }

        /// <summary>
        /// Components are checked first, so an item implementing both interfaces gets only a
        /// connection observer. Each observer receives CheckIsCompleted as its callback, and other
        /// item types get no dictionary entry.
        /// </summary>
        private void AddConfigurationItemObserver(IServiceObject configurationItem, IRepository repository)
        {
            if (configurationItem is IComponentModelBase component)
            {
                configurationItemObservers.Add(configurationItem, createComponentConnectionObserver?.Invoke(component, CheckIsCompleted, repository));
                return;
            }

            if (configurationItem is IPhysicalDeviceModel device)
            {
                configurationItemObservers.Add(configurationItem, createDeviceCredentialsObserver?.Invoke(device, CheckIsCompleted));
            }
        }

        private IObservableCollection<IServiceObject> GetSyriTroComponents()
        {
            return componentsProvider.Components;
        }

        /// <summary>
        /// Completion checks use only components that are not out of sync, while observers are
        /// created for the full Components collection.
        /// </summary>
        private IEnumerable<IServiceObject> GetCurrentSyriTroComponents()
        {
            return componentsProvider.GetNotOutOfSyncComponents();
        }

        private IObservableCollection<IServiceObject> GetPhysicalDevices()
        {
            return devicesCollectionProvider.GetAllPhysicalDevices();
        }

        /// <summary>
        /// Serves as the per-item observer callback and as the last step of Attach: it recomputes
        /// the flags, then announces the change.
        /// </summary>
        private void CheckIsCompleted()
        {
            CheckAndSetAllConfigurationItems();
            eventAggregator?.GetEvent<AssistantStepCompletionChangedEvent>()?.Publish();
        }

        private void CheckAndSetAllConfigurationItems()
        {
            // If repositoryFactory is null, the repository is null; a using block accepts a null
            // resource, and the null repository is passed on to IsConfigured.
            using (var repository = repositoryFactory?.CreateRepository())
            {
                // ToArray takes one snapshot, so both All() passes see the same items and each
                // source is enumerated once.
                IEnumerable<IServiceObject> items = GetCurrentSyriTroComponents().Concat(GetPhysicalDevices()).ToArray();
                // Items needing no configuration satisfy both flags. Example: component A needs
                // configuration and is configured, and device B needs none, so this flag is true
                // and noComponentConfigured is false. With no items, or only items needing none,
                // both flags are true.
                AllComponentsConfigured = items.All(item => !minimalConfiguration.NeedsConfiguration(item) || minimalConfiguration.IsConfigured(item, repository));
                // Assigned to the field directly, so no PropertyChanged is raised for
                // NoComponentConfigured.
                noComponentConfigured = items.All(item => !minimalConfiguration.NeedsConfiguration(item) || !minimalConfiguration.IsConfigured(item, repository));
                // DeviceNotConfigured is computed on read, so a notification alone refreshes its
                // bindings.
                OnPropertyChanged(nameof(DeviceNotConfigured));
            }
        }
    }
}
