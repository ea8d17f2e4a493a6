using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

namespace Selsatia.Sollemex.Core.Interfaces.ViewModel
{
    /// <summary>
    /// A collection of IDeviceModel
    /// </summary>
    public interface IDeviceViewModelCollection : IViewModelCollection<IDeviceViewModel>
    {
        /// <summary>
        /// Gets the identifier of the collection.
        /// </summary>
        IIdObject Id { get; }
    }
}
