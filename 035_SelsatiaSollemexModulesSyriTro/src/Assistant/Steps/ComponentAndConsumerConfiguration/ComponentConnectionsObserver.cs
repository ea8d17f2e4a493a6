/*
 * Watches a component's channels and calls the supplied onChanged action whenever the set of
 * consumers connected to, or sensor visualizations of, any DualTec channel changes. The
 * constructor walks the component's channels once: an enabled channel gets collection observers at
 * once, while a disabled channel first gets a watcher on its Enabled property that, on its first
 * change, is swapped for the same collection observers. Collection observers are registered on
 * this host, and Enabled watchers on a separate host and in a per-channel dictionary so that each
 * can be removed on its own. Dispose clears both hosts' listener collections.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Services;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Types;
using Action = System.Action;

namespace Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.ComponentAndConsumerConfiguration
{
    /// <summary>
    /// finds all relevant channels of given model and registers onChange action with it.
    /// if channels of interest change, invoked the given 'onChanged'
    /// </summary>
    internal class ComponentConnectionsObserver : WeakEventListenerHost, IComponentConnectionsObserver
    {
        private readonly ISensorVisualizationService sensorVisualizationService;
        private readonly IDualTecConnectionService dualTecConnectionService;
        private readonly IDualTecInformationParameterInvestigator dualTecInformationParameterInvestigator;
        /// <summary>
        /// Holds only the Enabled watchers of disabled channels, kept apart from the collection
        /// observers registered on this instance so that one watcher can be removed without
        /// touching the others.
        /// </summary>
        private readonly IWeakEventListenerHost channelEnabledListenerHost = new WeakEventListenerHost();

        // helper collection to be able to dispose channel property observers when the channel is Enabled again.
        private readonly IDictionary<IChannelModel, IWeakEventListener> listenerCollection = new Dictionary<IChannelModel, IWeakEventListener>();

        public ComponentConnectionsObserver(IComponentModelBase component,
                                            Action onChanged,
                                            IRepository repository,
                                            ISensorVisualizationService sensorVisualizationService,
                                            IDualTecConnectionService dualTecConnectionService,
                                            IDualTecInformationParameterInvestigator dualTecInformationParameterInvestigator)
        {
            this.sensorVisualizationService = sensorVisualizationService;
            this.dualTecConnectionService = dualTecConnectionService;
            this.dualTecInformationParameterInvestigator = dualTecInformationParameterInvestigator;
            CreateComponentChannelEnabledObserver(component, onChanged, repository);
        }

        /// <inheritdoc cref="IDisposable" />
        public void Dispose()
        {
            // Clears the collection observers registered through CreateObserver.
            WeakEventListenerCollection.Clear();
            // Clears any Enabled watchers whose channels were never enabled.
            channelEnabledListenerHost.WeakEventListenerCollection.Clear();
        }

        private void CreateComponentChannelEnabledObserver(IComponentModelBase component, Action onChanged, IRepository repository)
        {
            // The channel collection is read only once, so channels added to the component later
            // are not observed.
            repository.GetChildCollection<IChannelModel>(component, QualifiedName.Channels)
                      .ForEach(channel => { EvaluateListener(onChanged, repository, channel); });
        }

        private void EvaluateListener(Action onChanged, IRepository repository, IChannelModel channel)
        {
            // A disabled channel is not observed for connections until it becomes enabled, because
            // only enabled channels count toward the configured state.
            if (!channel.Enabled)
            {
                // Each channel must occur only once in the component's channel collection, since
                // Dictionary.Add throws on a repeated key.
                listenerCollection.Add(channel,
                    PropertyObserverFactory.CreateStatic(channel, nameof(IChannelSimpleModel.Enabled),
                            (IChannelModel _) => { ReplaceChannelObserver(channel, onChanged, repository); },
                            false)
                        .Register(channelEnabledListenerHost));
            }
            else
            {
                CreateDualtecConnectionObserver(channel, onChanged, repository);
            }
        }

        private void ReplaceChannelObserver(IChannelModel channel, Action onChanged, IRepository repository)
        {
            // The watcher is disposed, dropped from the dictionary and removed from its host, so
            // it fires only for the first change of Enabled and the channel does not get a second
            // set of collection observers.
            listenerCollection.TryGetValue(channel, out var replacee);
            (replacee as IDisposable)?.Dispose();
            listenerCollection.Remove(channel);
            channelEnabledListenerHost.WeakEventListenerCollection.Remove(replacee);

            // Enabled is not checked again here; the change of the property alone is taken as the
            // channel having become enabled.
            CreateDualtecConnectionObserver(channel, onChanged, repository);
        }

        private void CreateDualtecConnectionObserver(IChannelModel channel, Action onChanged, IRepository repository)
        {
            // Channels that are not DualTec channels get no observers and never trigger onChanged.
            if (IsDualTecComponentChannel(channel))
            {
                var sensorVisualizations = sensorVisualizationService.GetSensorVisualizations(channel, repository);
                // The filter predicate is discarded, so any change to the connected consumers
                // collection triggers onChanged, including changes to consumers that the
                // configured-state check would ignore.
                var connectedConsumers = dualTecConnectionService.GetConnectedConsumers(channel, repository, out _);

                CreateObserver(sensorVisualizations, onChanged);
                CreateObserver(connectedConsumers, onChanged);
            }
        }

        private bool IsDualTecComponentChannel(IChannelModel channel)
        {
            // A channel counts as a DualTec channel only when both its channel URN and its style
            // URN can be found.
            return dualTecInformationParameterInvestigator.GetChannelUrn(channel) != null &&
                   dualTecInformationParameterInvestigator.GetStyleUrn(channel) != null;
        }

        private void CreateObserver(IObservableCollection<ISlotConnectableChannel> targetCollection, Action onChanged)
        {
            // Registering on this instance keeps the observer tied to this host, so Dispose
            // removes it together with all other collection observers.
            new CollectionObserverFactory().Observe(targetCollection).OnChangeDo((NotifyCollectionChangedEventArgs _) => onChanged())
                .Register(this);
        }
    }
}
