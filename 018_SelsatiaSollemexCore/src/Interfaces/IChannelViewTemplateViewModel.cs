using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;

namespace Selsatia.Sollemex.Core.Interfaces
{
    /// <summary>
    /// Provides the ViewModel for <see cref="IChannelViewTemplateModel" />.
    /// </summary>
    public interface IChannelViewTemplateViewModel : IDragDropInfo, IDragSource
    {
        #region Public Properties

        /// <summary>
        ///     Gets the underlying model.
        /// </summary>
        IChannelViewTemplateModel Model { get; }

        #endregion
    }
}
