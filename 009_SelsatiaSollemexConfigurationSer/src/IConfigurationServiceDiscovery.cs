using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts
{
    /// <summary>
    /// An interface defining an object that represents a service discovery on the corresponding network
    /// </summary>
    public interface IConfigurationServiceDiscovery
    {
        /// <summary>
        /// A list of found services on the corresponding network
        /// </summary>
        SelsatiaObservableCollection<string> Services {get;}
    }
}
