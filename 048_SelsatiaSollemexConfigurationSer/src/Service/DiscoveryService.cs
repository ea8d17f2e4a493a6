/*
 * Keeps an observable list of discovered services built from the settings. The constructor
 * subscribes to changes of the settings' URI list, then loads every listed URI followed by the
 * selected service URI. Later additions to that list are added too, while removals and other
 * actions are ignored. Each URI appears at most once, compared with the Uri equality operator.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using System.Collections.ObjectModel;
using Selsatia.Sollemex.Universal.Interfaces.Core;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Service
{
    public class DiscoveryService : IDiscoveryService
    {
        private readonly ObservableCollection<IDiscoveredServiceModel> services;
        private readonly ISettingsModel settingsModel;

        public DiscoveryService(ISettingsModel settingsModel)
        {
            this.settingsModel = settingsModel;
            services = new ObservableCollection<IDiscoveredServiceModel>();
            settingsModel.ServiceUris.CollectionChanged += ServiceUrisCollectionChanged;
            InitServices();
        }

        public ObservableCollection<IDiscoveredServiceModel> Services
        {
            get { return services; }
        }

        private void InitServices()
        {
            // Uri(string) throws for strings that are not absolute URIs, so a bad setting makes
            // the constructor fail.
            AddServices(new Uri(settingsModel.ServiceUri), settingsModel.ServiceUris.Select(uri => new Uri(uri)));
        }

        private void ServiceUrisCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // ServiceUri is read again on each addition, so a selected URI changed since
                // construction is added if missing.
                AddServices(new Uri(settingsModel.ServiceUri), e.NewItems.OfType<string>().Select(uri => new Uri(uri)));
            }
        }

        private void AddServices(Uri selectedUri, System.Collections.Generic.IEnumerable<Uri> baseUris)
        {
            foreach (var baseUri in baseUris)
            {
                // Duplicates within one batch are skipped too. For example, with services [a] and
                // incoming [a, b, b], only one b is added, because each check sees the items added
                // before it.
                if (Services.FirstOrDefault(discoveredService => discoveredService.Uri == baseUri) == null)
                {
                    Services.Add(new DiscoveredServiceModel(baseUri));
                }
            }

            if (Services.FirstOrDefault(discoveredService => discoveredService.Uri == selectedUri) == null)
            {
                Services.Add(new DiscoveredServiceModel(selectedUri));
            }
        }
    }
}
