using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.AddressInformation;
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces
{
    #region IGroupAddressInformationViewModel
    /// <summary>
    /// View model used to display custom values corresponding to a valid custom value usage on a device.
    /// Additionally there is need for providing the information of the device(or base class) and added custom value itself.
    /// </summary>
    /// <seealso cref="System.ComponentModel.INotifyPropertyChanged" />
    public interface IGroupAddressInformationViewModel : IViewModel, IDragDropInfo, IDragSource, IAddressInformationViewModel
    {
        /// <summary>
        /// Gets the group address model.
        /// </summary>
        /// 
        /// <value>
        /// A <see cref="IGroupAddressInformationModel"/>
        /// </value>
        IGroupAddressInformationModel Model { get; }

        /// <summary>
        /// Gets the display value.
        /// </summary>
        /// 
        /// <value>
        /// The display value
        /// </value>
        IGroupAddressStyleObserver DisplayValue { get; }

        /// <summary>
        /// Gets the corresponding ID datapoints.
        /// </summary>
        /// <value>
        /// The corresponding ID datapoints.
        /// </value>
        ICollection<IIdObject> CorrespondingDataPoints { get; }

        /// <summary>
        /// Gets the value.
        /// </summary>
        ushort Value { get; }

        /// <summary>
        /// Gets a value indicating whether [show used by].
        /// </summary>
        bool ShowUsedBy { get; }
    }
    #endregion
}
