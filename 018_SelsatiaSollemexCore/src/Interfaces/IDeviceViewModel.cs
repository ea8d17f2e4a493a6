using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using System.ComponentModel;
using System.Windows.Input;

// ReSharper disable once CheckNamespace
namespace Selsatia.Sollemex.Core.Interfaces
{
    /// <summary>
    /// Provides the ViewModel for <see cref="IDeviceModel" />.
    /// </summary>
    public interface IDeviceViewModel : IViewModel, IStructureItem, IPositionable, INotifyPropertyChanged,
        INotifyActionPerformed
    {
        #region Public Properties

        /// <summary>
        ///     Gets the underlying model.
        /// </summary>
        IDeviceModel Model { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is paired.
        /// </summary>
        bool IsPaired { get; }

        /// <summary>
        ///     Gets the delete command.
        /// </summary>
        ICommand DeleteCommand { get; }

        /// <summary>
        /// Gets the change size command.
        /// </summary>
        ICommand ChangeSizeCommand { get; }
        
          /// <summary>
          /// The three tile size flags describe one tile size each; the shown contract does not say
          /// whether exactly one of them is true at a time.
          /// </summary>
          bool IsStandardTileSize { get; }

        /// <summary>
        /// Set when the device tile is drawn at double the standard size.
        /// </summary>
        bool IsDoubleTileSize { get; }
  
          /// <summary>
          /// Set when the device tile is drawn at triple the standard size; ChangeSizeCommand is
          /// what changes these flags.
          /// </summary>
          bool IsTripleTileSize { get; }

        #endregion
        #region Public Methods
        
        /// <summary>
        /// Will be executed when the associated device was selected.
        /// </summary>
        /// <param name="knxDeviceSideBarRegion">Navigation region for the device sidebar</param>
        void ShowDetails(string knxDeviceSideBarRegion);

        /// <summary>
        /// Deletes the device from the repository
        /// </summary>
        /// <param name="repository">The repository where the device has to be removed from</param>
        void DeleteDevice<T>(T repository) where T : System.IDisposable;

        #endregion
    }
}
