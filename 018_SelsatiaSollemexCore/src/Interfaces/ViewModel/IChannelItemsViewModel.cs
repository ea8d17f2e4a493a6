using System.Collections.Generic;
using Selsatia.Sollemex.Core.Channels.Interfaces;

namespace Selsatia.Sollemex.Core.Interfaces.ViewModel
{
    /// <summary>
    ///     Handles Channel ViewModels.
    ///     This includes adding ChannelViewModels to the ViwewModel.
    ///     Add Commands, which can be accessed by the ChannelTileViews.
    /// </summary>
    public interface IChannelItemsViewModel
    {
        #region Public Properties

        /// <summary>
        ///     Collection of Channel ViewModels
        /// </summary>
        IEnumerable<IChannelViewTemplateViewModel> Channels { get; }

        #endregion
    }
}
