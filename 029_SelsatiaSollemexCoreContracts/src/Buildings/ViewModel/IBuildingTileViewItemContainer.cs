using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Interfaces;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Core.Contracts.Buildings.ViewModel
{
    /// <summary>
    /// Tile that can hold structure items and accept drops. It is positionable and raises
    /// property-change and action notifications, so the view can lay it out and report what
    /// happened after a drop.
    /// </summary>
    public interface IBuildingTileViewItemContainer : IStructureItem, IPositionable,  INotifyPropertyChanged, INotifyActionPerformed, IDropTarget
    {
        /// <summary>
        /// Creates a new product device.
        /// </summary>
        /// <param name="product">User selected product from a ProductList control.</param>
        /// <param name="properties">properties which are forwarded to GDS with the product.</param>
        /// <param name="physicalDeviceId">optional physical-device id</param>
        Task<IServiceObject> CreateProduct(object product, IDictionary<string, string> properties, IIdObject physicalDeviceId = null);

        /// <summary>
        /// Shows an action message looked up by its resource name, tied to the given target
        /// container.
        /// </summary>
        void SetActionMessage(string resourceName, IBuildingTileViewItemContainer target);
    }
}
