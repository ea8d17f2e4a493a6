/*
 * Presents one device component model in the catalog. The constructor copies the product name and
 * the localized field captions once, and CreateTransferObject wraps the model for drag and drop.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog.ViewModels
{
    using System;
    using System.Runtime.Serialization;

    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.DragDropTransferObjects;
    using Selsatia.Sollemex.Modules.SelsatiaDevice.Properties;

    public class DeviceComponentViewModel : CatalogItemViewModelBase, IDeviceComponentViewModel
    {
        #region Fields

        private readonly IDeviceComponentModel model;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Rejects a null model. ProductName stays null when the model has no product information.
        /// The caption texts are read from resources only here, so later changes to the resource
        /// culture do not update them.
        /// </summary>
        public DeviceComponentViewModel(IDeviceComponentModel model)
        {
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }

            this.model = model;
            // Components are visible from the start, whereas the inherited IsVisible defaults to
            // false.
            this.IsVisible = true;

            if (model.ProductInformation != null)
            {
                this.ProductName = model.ProductInformation.ProductName;
            }

            this.DescriptionProductName = Resources.DeviceCatalogItemFieldDescriptionProductName;

            this.DescriptionType = Resources.DeviceCatalogItemFieldDecsriptionType;

            this.DescriptionFirmwareVersion = Resources.DeviceCatalogItemFieldDecsriptionFirmwareVersion;

            this.DescriptionHardwareVersion = Resources.DeviceCatalogItemFieldDecsriptionHardwareVersion;

            this.DeviceInformation = Resources.DeviceCatalogItemTitle;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Read from resources on every access, unlike the captions fixed in the constructor.
        /// </summary>
        public string CantAddText
        {
            get
            {
                return Resources.ToolTipCantAddToCurrentSelection;
            }
        }

        public string DescriptionFirmwareVersion { get; private set; }

        public string DescriptionHardwareVersion { get; private set; }

        public string DescriptionProductName { get; private set; }

        public string DescriptionType { get; private set; }

        public string DeviceInformation { get; private set; }
        /// <summary>
        /// Like the constructor, this returns null when the model has no product information.
        /// </summary>
        public string DragDropMessage
        {
            get
            {
                return this.model.ProductInformation != null ? this.model.ProductInformation.ProductName : null;
            }
        }

        /// <summary>
        /// Returns the same model instance given to the constructor; the field is readonly and
        /// never replaced.
        /// </summary>
        public IDeviceComponentModel Model
        {
            get
            {
                return this.model;
            }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Each call creates a new transfer object around the same model instance.
        /// </summary>
        public ISerializable CreateTransferObject()
        {
            return new DeviceComponentTransferObject(this.model);
        }

        #endregion
    }
}
