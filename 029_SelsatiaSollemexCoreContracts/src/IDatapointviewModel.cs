using System.ComponentModel;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts
{
    public interface IDatapointviewModel : IEntityModel, IServiceObject, INotifyPropertyChanged, INamedEntity, IGdsObject
    {
        string TypeUrn { get; set; }

        /// <summary>
        /// Get the Urn of the associated data point.
        /// </summary>
        string DatapointUrn { get; set; }

        /// <summary>
        /// Gets the index of the data point view model within the global data point views.
        /// </summary>
        int Index { get; }
    }
}
