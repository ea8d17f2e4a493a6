using Selsatia.Sollemex.Core.Contracts.DataPoints;
using System.ComponentModel;

namespace Sollemex.GdsChannels.Common.Model
{
    /// <summary>
    /// Interface that provides the basic properties for the gds channel downward and bidirectional model
    /// </summary>
    public interface IGdsChannelModelBase : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets or sets the name of the channel/scene.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        string Name { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is enabled; otherwise, <c>false</c>.
        /// </value>
        bool Enabled { get; set; }
        
        /// <summary>
        /// Gets or sets the XMLChannel identifier.
        /// </summary>
        /// <value>
        /// The XMLChannel identifier.
        /// </value>
        string ChannelIdentifier { get; set; }

        /// <summary>
        /// Gets or sets the XMLDevice identifier.
        /// </summary>
        /// <value>
        /// The XMLDevice identifier.
        /// </value>
        string DeviceId { get; set; }

        /// <summary>
        /// Deletes the data point.
        /// </summary>
        /// <param name="dataPoint">The data point.</param>
        void DeleteDataPoint(IDataPointModel dataPoint);
    }
}
