/*
 * Keeps a duplicate-free observable list of service URIs, filled from the settings model's URI
 * list plus its selected URI. The list grows when URIs are added to the settings list. The initial
 * fill and the change handler both go through AddServices, which appends only URIs not yet present
 * and then makes sure the current selected URI is present.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces.Core;

namespace Selsatia.Sollemex.Core.Model
{
    /// <summary>
    /// Provides simple functionality to list and pick the available service URIs.
    /// </summary>
    public class ConfigurationServiceDiscovery : IConfigurationServiceDiscovery
    {
        private readonly ISettingsModel settingsModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigurationServiceDiscovery"/> class.
        /// </summary>
        /// <param name="settingsModel">The settings model.</param>
        public ConfigurationServiceDiscovery(ISettingsModel settingsModel)
        {
            this.settingsModel = settingsModel;
            // Services is created before the subscription and the initial fill, because both write
            // into it.
            Services = new SelsatiaObservableCollection<string>();
            this.settingsModel.ServiceUris.CollectionChanged += ServiceUrisCollectionChanged;
            InitServices();
        }

        /// <summary>
        /// Gets the services.
        /// </summary>
        public SelsatiaObservableCollection<string> Services { get; }

        private void InitServices()
        {
            AddServices(settingsModel.ServiceUri, settingsModel.ServiceUris);
        }

        private void ServiceUrisCollectionChanged(object sender,
            System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Only Add actions are handled, so URIs removed or replaced in the settings list stay
            // in Services.
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                AddServices(settingsModel.ServiceUri, e.NewItems.OfType<string>());
            }
        }

        /// <summary>
        /// For example, base URIs ["a","b"] with selected "c" yield ["a","b","c"], while selected
        /// "a" yields ["a","b"].
        /// </summary>
        private void AddServices(string selectedUri, IEnumerable<string> baseUris)
        {
            foreach (var serviceUri in baseUris)
            {
                if (!Services.Contains(serviceUri))
                {
                    Services.Add(serviceUri);
                }
            }

            if (!Services.Contains(selectedUri))
            {
                Services.Add(selectedUri);
            }
        }
    }
}
