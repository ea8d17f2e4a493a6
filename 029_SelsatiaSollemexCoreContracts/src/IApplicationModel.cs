using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using System.ComponentModel;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.DataPoints;

namespace Selsatia.Sollemex.Core.Contracts
{
    /// <summary>
    /// Type holds one value of the ApplicationType enum.
    /// </summary>
    public interface IApplicationModel : IEntityModel, IServiceObject, INotifyPropertyChanged, INamedEntity, IGdsObject
    {
        /// <summary>
        /// Gets or sets the type(s) of that model
        /// </summary>
        ApplicationType Type { get; set; }
    }
}
