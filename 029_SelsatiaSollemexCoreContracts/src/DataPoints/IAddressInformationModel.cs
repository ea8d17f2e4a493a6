using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts.DataPoints
{
    /// <summary>
    /// Address information stored as a service object of the project.
    /// </summary>
    public interface IAddressInformationModel : IAddressInformation, IServiceObject
    {
    }
}
