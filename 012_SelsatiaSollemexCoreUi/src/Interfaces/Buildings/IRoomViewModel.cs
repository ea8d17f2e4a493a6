/*
 * Extends the location view model contract for rooms. It adds device and channel creation
 * commands, a way to set an action message from a resource name aimed at a target room, and
 * turning a product into a service object.
 */
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Buildings.ViewModel;
using Selsatia.Sollemex.Universal.Interfaces;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.Buildings
{
    public interface IRoomViewModel : ILocationViewModel
    {
        ICommand CreateDeviceCommand { get; }

        ICommand CreateChannelCommand { get; }
        void SetActionMessage(string resourceName, IRoomViewModel target);
        IServiceObject CreateProduct(IProduct product);
    }
}
