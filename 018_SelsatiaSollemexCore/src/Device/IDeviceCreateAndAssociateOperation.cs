using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Core.Device
{
    /// <summary>
    /// Turns a catalog item into a device and ties it to a building model in one step; the returned
    /// device is the associated one, not just the created one.
    /// </summary>
    public interface IDeviceCreateAndAssociateOperation
    {
        #region Public Methods

        /// <summary>
        ///     Executes the specified catalog item on the specified building model.
        /// </summary>
        /// <param name="deviceCatalogItem">Device Catalog Item Model</param>
        /// <param name="building">Building Model</param>
        /// <returns>The associated device.</returns>
        IDeviceModel Execute(IDeviceCatalogItemModel deviceCatalogItem,IDynamicModel building);

        #endregion
    }
}
