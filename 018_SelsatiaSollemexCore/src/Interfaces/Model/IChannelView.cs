using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Interfaces.Model
{
    /// <summary>
    /// Describes the model for channel views.
    /// </summary>
    public interface IChannelView
    {
        #region Public Properties

        /// <summary>
        ///     Gets or sets the unique resource identifier.
        /// </summary>
        string Urn { get; set; }

        /// <summary>
        /// Gets or sets the channel name.
        /// </summary>
        /// <value>
        /// The channel name.
        /// </value>
        string ChannelName { get; set; }

        /// <summary>
        /// Gets the type of the entity.
        /// </summary>
        /// <value>
        /// The type of the entity.
        /// </value>
        EntityType EntityType { get; }
        #endregion
    }
}
