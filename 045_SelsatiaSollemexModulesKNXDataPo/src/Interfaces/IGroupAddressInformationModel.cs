using Selsatia.Sollemex.Core.DataPoints.Interfaces;
using Selsatia.Sollemex.Core.Interfaces.Model;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces
{
    /// <summary>
    /// Interface for a <see cref="IObservableServiceObject"/> which contains information 
    /// about a group address.
    /// </summary>
    public interface IGroupAddressInformationModel : IAddressInformationModel, IAddressInformation, IGroupAddressInfo, IObservableServiceObject
    {
        /// <summary>
        /// Gets or sets the data point type identifier.
        /// </summary>
        /// <value>
        /// The data point type identifier.
        /// </value>
        string DataPointTypeId { get; set; }

        /// <summary>
        /// Gets or sets the size of the object.
        /// </summary>
        /// <value>
        /// The size of the object.
        /// </value>
        string ObjectSize { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance was removed from the original source e.g. ETS.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance was removed from the original source e.g. ETS; otherwise, <c>false</c>.
        /// </value>
        bool IsRemovedFromOriginalSource { get; set; }
    }
}
