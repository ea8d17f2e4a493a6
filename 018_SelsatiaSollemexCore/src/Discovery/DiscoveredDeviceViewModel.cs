/*
 * A sealed view model for a discovered device, shown as a node in the discovered-devices tree. The
 * base constructor resolves the device connection, registers observers for connection state,
 * firmware version and entity name, and sets the icon. It also runs the shared handling for the
 * current state. This class starts the node collapsed and supplies empty type-specific handlers,
 * so only that shared handling reacts to changes.
 */
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.DragDropTransferObjects;
using Selsatia.Sollemex.Interactivity;

namespace Selsatia.Sollemex.Core.Discovery
{
    /// <summary>
    /// Wrapper for discovered devices to be discplayed in discovered devices solution explorer.
    /// </summary>
    public sealed class DiscoveredDeviceViewModel : DiscoveredDeviceViewModelBase, IDiscoveredDeviceViewModel
    {
        public DiscoveredDeviceViewModel(IDiscoveredDeviceModel model, IStatefulConnectionPool connectionPool, IProductInformationService productInformationService,
            IVisualizationIconResolver visualizationIconResolver) : base(model, productInformationService, connectionPool, visualizationIconResolver)
        {
            IsExpanded = false;
            // Both overrides are empty, so these calls change nothing; the base constructor has
            // already applied the initial connection state and firmware version.
            HandleConnetionStateChanged(DeviceConnection);
            HandleFirmwareVersionChanged(model);
        }

        /// <inheritdoc/>
        protected override void HandleConnetionStateChanged(IStatefulDeviceConnection connection)
        {
            // Nothing to do here.
        }

        /// <inheritdoc/>
        protected override void HandleFirmwareVersionChanged(IDiscoveredDeviceModel discoveredModel)
        {
            // Nothing to do here.
        }
    }
}
