/*
 * Keeps one service view model for each service known to a discovery service. The constructor
 * builds view models for the services already present, then listens through a weak event
 * subscription for additions and removals in the discovery service's list. Each view model is
 * built by the injected factory together with its own service entry point for the service's Uri.
 * Entries can be found by Uri or by discovered model, and Reset is forwarded to every entry.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using Autofac;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.ConfigurationServiceClient.Service;
using Selsatia.Sollemex.Universal.Interfaces;
using Sollemex.LegacyModule.Contracts;
using IServiceViewModel = Sollemex.LegacyModule.Contracts.IServiceViewModel;

namespace Sollemex.LegacyModule.Common
{
    public class ServiceViewModelCollection : ObservableCollection<IServiceViewModel>, IWeakEventListener, IServiceViewModelCollection
    {
        private readonly IGenericFactory context;

        public ServiceViewModelCollection(IDiscoveryService discoveryService, IGenericFactory context)
        {
            this.context = context;

            // Each item is cast to the concrete DiscoveredServiceModel, so any other
            // implementation of the interface in the list would throw here.
            foreach (DiscoveredServiceModel discoveredService in discoveryService.Services)
            {
                this.AddNewServiceModel(discoveredService);
            }

            // The weak listener lets the discovery service's list notify this collection without
            // holding a strong reference to it; notifications arrive in ReceiveWeakEvent.
            CollectionChangedEventManager.AddListener(discoveryService.Services, this);
        }

        public static bool EnableServiceEventing { get; set; }

        /// <summary>
        /// Assigned from outside; AboutBoxViewModel reads it to find the current service, so it
        /// must be set before that runs.
        /// </summary>
        public static IServiceViewModelCollection Services { get; set; }

        public IServiceViewModel this[Uri uri]
        {
            // Returns null when no entry matches; Uri's == operator compares addresses by value,
            // not by reference.
            get { return this.FirstOrDefault(i => i.Uri == uri); }
        }

        public IServiceViewModel this[IDiscoveredServiceModel serviceModel]
        {
            // For interface types == is reference equality, so only the same model instance
            // matches.
            get { return this.FirstOrDefault(i => i.DiscoveredServiceModel == serviceModel); }
        }

        public void Reset()
        {
            foreach (IServiceViewModel svm in this)
            {
                svm.Reset();
            }
        }

        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            this.DynamicModelsCollectionChanged(e as NotifyCollectionChangedEventArgs);
            // Always reports the event as handled.
            return true;
        }

        private void AddNewServiceModel(IDiscoveredServiceModel discoveredServiceModel)
        {
            // Each service gets its own entry point built from its Uri and a true flag; the view
            // model then receives that entry point and the discovered model as typed constructor
            // parameters.
            var serviceEntryPoint =
                this.context.Create<IServiceEntryPoint>(new TypedParameter(typeof(Uri), discoveredServiceModel.Uri),
                                                        new TypedParameter(typeof(bool), true));
            var param = new Autofac.Core.Parameter[]
                            {
                                new TypedParameter(typeof (IServiceEntryPoint), serviceEntryPoint),
                                new TypedParameter(typeof (IDiscoveredServiceModel), discoveredServiceModel)
                            };

            var newViewModel = this.context.Create<IServiceViewModel>(param);

            base.Add(newViewModel);
        }

        private void DynamicModelsCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove are handled; Replace, Move and Reset notifications leave the
            // collection unchanged.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    {
                        foreach (DiscoveredServiceModel newItem in e.NewItems)
                        {
                            this.AddNewServiceModel(newItem);
                        }
                        break;
                    }
                case NotifyCollectionChangedAction.Remove:
                    {
                        foreach (DiscoveredServiceModel oldItem in e.OldItems)
                        {
                            // Removal matches by Uri rather than by model instance; if nothing
                            // matches, Remove receives null and simply returns false.
                            var itemToRemove = this.Items.FirstOrDefault(p => p.Uri == oldItem.Uri);
                            base.Remove(itemToRemove);
                        }
                        break;
                    }
            }
        }
    }
}
