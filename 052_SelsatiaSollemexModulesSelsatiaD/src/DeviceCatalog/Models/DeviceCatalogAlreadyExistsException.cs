namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog.Models
{
    using Selsatia.Sollemex.Core.Contracts.Package;
    using Selsatia.Sollemex.Universal.Exceptions;

    /// <summary>
    /// Exception with a content of a message string and IDeviceCatalogItemModel.
    /// </summary>
    public class DeviceCatalogAlreadyExistsException : ExpectedException
    {
        private readonly IPackageDeviceModel deviceCatalogItemModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceCatalogAlreadyExistsException"/> class.
        /// </summary>
        /// <param name="message">
        /// The message.
        /// </param>
        public DeviceCatalogAlreadyExistsException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceCatalogAlreadyExistsException"/> class.
        /// </summary>
        /// <param name="message">
        /// The message.
        /// </param>
        /// <param name="deviceCatalogItemModel">
        /// The deviceCatalogItemModel.
        /// </param>
        public DeviceCatalogAlreadyExistsException(string message, IPackageDeviceModel deviceCatalogItemModel)
            : base(message)
        {
            this.deviceCatalogItemModel = deviceCatalogItemModel;
        }

        /// <summary>
        /// Gets DeviceCatalogItemModel
        /// </summary>
        public IPackageDeviceModel DeviceCatalogItemModel => this.deviceCatalogItemModel;
    }
}
