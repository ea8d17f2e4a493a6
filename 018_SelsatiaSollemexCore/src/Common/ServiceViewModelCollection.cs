/*
 * Keeps an observable list of service view models in step with the service URIs of a discovery
 * service. The constructor builds one view model per current URI through the supplied factory. It
 * then listens weakly for changes to that URI collection and adds or removes view models to match.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Core.Common
{
    public class ServiceViewModelCollection : ObservableCollection<IServiceViewModel>, IWeakEventListener, IServiceViewModelCollection
    {
        private readonly Func<string, IServiceViewModel> serviceViewModelCreator;

        public ServiceViewModelCollection(IConfigurationServiceDiscovery discoveryService, Func<string, IServiceViewModel> serviceViewModelCreator)
        {
            this.serviceViewModelCreator = serviceViewModelCreator;
            foreach (var service in discoveryService.Services)
            {
                Add(this.serviceViewModelCreator(service));
            }

            // The explicit cast throws InvalidCastException if Services does not implement
            // INotifyCollectionChanged. The weak listener does not keep this collection alive.
            CollectionChangedEventManager.AddListener((INotifyCollectionChanged)discoveryService.Services, this);
        }

        /// <summary>
        /// Returns the first view model whose Uri matches, or null when none does.
        /// </summary>
        public IServiceViewModel this[string uri] => this.FirstOrDefault(i => i.Uri == uri);

        public void Reset()
        {
        }

        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            ModelCollectionChanged(e as NotifyCollectionChangedEventArgs);
            return true;
        }

        private void ModelCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove are mirrored; Replace, Move and Reset leave this collection
            // unchanged.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (var serviceUri in e.NewItems.OfType<string>())
                    {
                        Add(this.serviceViewModelCreator(serviceUri));
                    }

                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (var oldItem in e.OldItems.OfType<string>())
                    {
                        // With no match, FirstOrDefault gives null and Remove simply returns
                        // false.
                        var serviceViewModels = this.Items.FirstOrDefault(p => p.Uri == oldItem);
                        Remove(serviceViewModels);
                    }

                    break;
            }
        }
    }
}
