using System;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Interfaces.Progress;
using System.ComponentModel;
using System.Net;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Core.Interfaces.ViewModel
{
    /// <summary>
    ///     Handles the view logic for UpdateFirmware processes
    /// </summary>
    public interface IFirmwareUpdateItemModel : INotifyPropertyChanged
    {
        #region Public Properties

        /// <summary>
        ///     Gets or sets the name of the device.
        /// </summary>
        /// <value>The name of the device.</value>
        string DeviceName { get; set; }

        /// <summary>
        ///     Gets or sets the firmware version.
        /// </summary>
        /// <value>The firmware version.</value>
        string FirmwareVersion { get; set; }

        /// <summary>
        ///     Gets or sets the hardware version.
        /// </summary>
        /// <value>The hardware version.</value>
        string HardwareVersion { get; set; }

        /// <summary>
        ///     Gets or sets the type.
        /// </summary>
        /// <value>The type.</value>
        string Type { get; set; }

        /// <summary>
        ///     Gets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        string DeviceId { get; }

        /// <summary>
        ///     Gets the mac address.
        /// </summary>
        /// <value>The mac address.</value>
        string MacAddress { get; }

        /// <summary>
        ///     Gets or sets a value indicating whether this instance is updateable.
        /// </summary>
        /// <value><c>true</c> if this instance is updateable; otherwise, <c>false</c>.</value>
        bool IsUpdateable { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether this instance has an error.
        /// </summary>
        /// <value><c>true</c> if this instance has an error; otherwise, <c>false</c>.</value>
        bool HasError { get; set; }

        /// <summary>
        ///     Gets or sets the error.
        /// </summary>
        /// <value>The error.</value>
        Exception Error { get; set; }

        /// <summary>
        ///     Gets or sets the worker.
        /// </summary>
        /// <value>The worker.</value>
        Task Worker { get; set; }

        /// <summary>
        ///     Gets or sets the target device catalog item.
        /// </summary>
        /// <value>The target device catalog item.</value>
        IDeviceCatalogItemModel TargetCatalogItem { get; set; }

        /// <summary>
        ///     Gets or sets the progress.
        /// </summary>
        /// <value>The progress.</value>
        IProgress Progress { get; set; }

        /// <summary>
        /// Gets or sets the name of the product.
        /// </summary>
        /// <value>
        /// The name of the product.
        /// </value>
        string ProductName { get; set; }

        /// <summary>
        /// Gets or sets the ip address.
        /// </summary>
        /// <value>
        /// The ip address.
        /// </value>
        IPAddress IpAddress { get; set; }

        #endregion
    }
}
