/*
 * Builds the bindable view model for an alarm component found during discovery, which is shown in
 * a list and dragged into a configuration. One constructor is used when the device package has a
 * matching component model, and one when it has none. With a model, the type, package id, icon and
 * a localized name come from that model. Without one, only the hardware id and a default icon are
 * set. Dragging produces a transfer object built from the name, package id, type and raw hardware
 * id, and the assigned flag can be switched from outside.
 */
namespace Selsatia.Sollemex.Core.Discovery
{
    using Contracts.Device.Components;
    using Contracts.Package;
    using DragDropTransferObjects;
    using Modules.AlarmSystem.Contracts;
    using Universal.Interfaces.DragDrop;
    using Contracts;
    using Universal.Mvvm;
    using Interactivity;
    using Resources;

    public class DiscoveredAlarmComponentViewModel : NotifyBindableBase, IDiscoveredAlarmComponentViewModel
    {
        private readonly IAlarmHardwareId hardwareId;

        /// <summary>
        /// Used when no package model matches, so Model, TypeUrn, DevicePackageModelId and
        /// DisplayName all stay null, and the icon key is resolved from a null icon.
        /// </summary>
        public DiscoveredAlarmComponentViewModel(IAlarmHardwareId hardwareId, IVisualizationIconResolver visualizationIconResolver)
        {
            this.hardwareId = hardwareId;
            this.IconResource = visualizationIconResolver.GetIconResourceKey(null);
        }

        public DiscoveredAlarmComponentViewModel(IPackageAlarmComponentModel model, IAlarmHardwareId hardwareId, IVisualizationIconResolver visualizationIconResolver, IEntityLocalizerFactory entityLocalizerFactory)
        {
            this.Model = model;
            this.hardwareId = hardwareId;
            this.IconResource = visualizationIconResolver.GetIconResourceKey(model.DefaultIcon);
            this.TypeUrn = model.TypeUrn;
            this.DevicePackageModelId = model.PackageId;

            // The localizer pushes the display name through this callback, which is the only place
            // DisplayName gets a value in this class, so it can change after construction through
            // the bindable setter.
            entityLocalizerFactory.Create(model, value =>
            {
                this.DisplayName = value;
            }, this);
        }
        
        public IPackageAlarmComponentModel Model { get; }

        public bool IsAssigned
        {
            get { return this.Get<bool>(); }
            set { this.Set(value); }
        }

        /// <summary>
        /// This is the formatted form from ToString, while RawHardwareId below is the unformatted
        /// value that goes into the drag-and-drop payload.
        /// </summary>
        public string HardwareId => this.hardwareId.ToString();

        public string RawHardwareId => this.hardwareId.RawHardwareId;

        public string TypeUrn { get; }

        public string DevicePackageModelId { get; }

        public string DisplayName
        {
            get { return this.Get<string>(); }
            set { this.Set(value); }
        }

        public string IconResource { get; }
        /// <summary>
        /// The drag-and-drop message follows DisplayName and is null for a component without a
        /// package model.
        /// </summary>
        public string DragDropMessage => this.DisplayName;
        public bool IsExpanded { get; set; }
        public bool IsVisible => true;
        public bool IsUnusable => false;
        public string DeviceInformation => Resources.DiscoveredDeviceViewModelTitle;
        public string DescriptionLogicalDeviceName => Resources.DiscoveredDeviceFieldDescriptionLogicalDeviceName;
        public string DescriptionProductName => Resources.DiscoveredDeviceFieldDecsriptionProductName;
        public string DescriptionType => Resources.DiscoveredDeviceFieldDecsriptionType;
        public string DescriptionIpAddress => Resources.DiscoveredDeviceFieldDecsriptionIpAddress;
        public string DescriptionMacAddress => Resources.DiscoveredDeviceFieldDecsriptionMacAddress;
        public string DescriptionFirmwareVersion => Resources.DiscoveredDeviceFieldDecsriptionFirmwareVersion;
        public string DescriptionDeviceId => Resources.DiscoveredDeviceFieldDescriptionDeviceId;
        public string CantAddText => Resources.ToolTipCantAddToCurrentSelection;

        public ITransferObject CreateTransferObject()
        {
            // The payload takes the raw hardware id rather than the formatted HardwareId, and for
            // the model-less case it carries null name, package id and type.
            return new ComponentTransferObject(this.DisplayName, this.DevicePackageModelId, this.TypeUrn, this.hardwareId.RawHardwareId);
        }

        public void SetAssigned(bool value)
        {
            this.IsAssigned = value;
        }
    }
}
