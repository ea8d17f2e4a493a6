/*
 * Contract exposing the observable collection of discovered service models.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using System.Collections.ObjectModel;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Service
{
    public interface IDiscoveryService
    {
        ObservableCollection<IDiscoveredServiceModel> Services { get; }
    }
}
