using Selsatia.Sollemex.Core.Interfaces.Model;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using System.ComponentModel;
using System.Windows.Input;

namespace Selsatia.Sollemex.Core.Interfaces
{
    /// <summary>
    /// Provides the ViewModel for <see cref="IChannelView" />.
    /// </summary>
    public interface IChannelViewViewModel : IViewModel, IStructureItem, IPositionable, INotifyPropertyChanged,
        INotifyActionPerformed, IDragSource
    {
        #region Public Properties

        /// <summary>
        ///     Gets the underlying model.
        /// </summary>
        IChannelView Model { get; }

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
        /// Set when the channel view tile is drawn at double the standard size.
        /// </summary>
        bool IsDoubleTileSize { get; }

        /// <summary>
        /// Set when the channel view tile is drawn at triple the standard size; ChangeSizeCommand
        /// is what changes these flags.
        /// </summary>
        bool IsTripleTileSize { get; }

        #endregion
        #region Public Methods

        /// <summary>
        /// Will be executed when the associated channel view was selected.
        /// </summary>
        /// <param name="channelSideBarRegion">Navigation region for the channel sidebar</param>
        void ShowDetails(string channelSideBarRegion);

        /// <summary>
        /// Deletes the channel view from the repository
        /// </summary>
        /// <param name="repository">The repository where the channel view has to be removed from</param>
        void DeleteChannelView<T>(T repository) where T : System.IDisposable;

        #endregion
    }
}
