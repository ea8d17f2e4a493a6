using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Core.Interfaces.Provider
{
    /// <summary>
    /// Provides methods for different model collections
    /// </summary>
    public interface IModelCollectionProvider
    {
        #region Public Properties
        /// <summary>
        /// Gets the device collection.
        /// </summary>
        ModelCollection<IDeviceModel> Devices { get; }
        /// <summary>
        /// Gets the building collection
        /// </summary>
        ModelCollection<IServiceObject> ProjectParts { get; }
        #endregion
    }
}
