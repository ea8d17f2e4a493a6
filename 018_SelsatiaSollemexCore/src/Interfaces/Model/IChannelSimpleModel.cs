using System.ComponentModel;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Core.Interfaces.Model
{
    /// <summary>
    /// Small channel model whose name, enabled and visible state can change at runtime; the channel
    /// type URN is read-only.
    /// </summary>
    public interface IChannelSimpleModel : IObservableServiceObject, INotifyPropertyChanged
    {
        #region Public Properties

        /// <summary>
        ///     Identifier for this element.
        /// </summary>
        string EntityName { get; set; }

        /// <summary>
        ///     URL for type of this element.
        /// </summary>
        string ChannelTypeUrn { get; }

        /// <summary>
        ///     Flag, if the element is enabled.
        /// </summary>
        bool Enabled { get; set; }

        /// <summary>
        ///     Flag, if the element is visible.
        /// </summary>
        bool Visible { get; set; }

        #endregion
    }
}
