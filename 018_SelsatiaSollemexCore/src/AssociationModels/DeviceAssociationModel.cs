/*
 * Exposes a physical device model under an association identity by forwarding every property get
 * and set, and the foreign URN call, to the wrapped model held in AssociatedModel. The constructor
 * ties the two objects together: for fourteen of the forwarded properties it registers an observer
 * on the wrapped model, and a change there raises a change notification for the same-named
 * property on this wrapper. Listeners bound to the wrapper therefore see those changes, whether
 * they were made through the wrapper or directly on the wrapped model. The other forwarded
 * properties pass values through, but the constructor registers no observer for them.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.AssociationsModels;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Types;
using System;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.AssociationModels
{
    /// <summary>
    /// Implements IPhysicalDeviceModel itself, so the wrapper can be passed anywhere a device model
    /// is expected while keeping its association identity from the base class.
    /// </summary>
    public class DeviceAssociationModel : AssociationModelBase<IPhysicalDeviceModel>, IPhysicalDeviceModel
    {
        /// <summary>
        /// The base constructor runs first, so AssociatedModel is already set when the observers
        /// below read it.
        /// </summary>
        public DeviceAssociationModel(IIdObject associationId, IPhysicalDeviceModel model) : base(associationId, model)
        {
            // Each chain follows one pattern: watch a property on the wrapped model, re-raise it
            // here under the wrapper's own property name, and register the observer against this
            // instance. Adding a forwarded property that should notify needs another chain of this
            // form.
            PropertyObserverFactory.CreateStatic(AssociatedModel, () => AssociatedModel.ProductInformation)
                .OnChangeDo(a => OnPropertyChanged(() => ProductInformation))
                .Register(this);
            PropertyObserverFactory.CreateStatic(AssociatedModel, () => AssociatedModel.FirmwareVersion)
                .OnChangeDo(a => OnPropertyChanged(() => FirmwareVersion))
                .Register(this);
            PropertyObserverFactory.CreateStatic(AssociatedModel, () => AssociatedModel.HardwareVersion)
                .OnChangeDo(a => OnPropertyChanged(() => HardwareVersion))
                .Register(this);
            PropertyObserverFactory.CreateStatic(AssociatedModel, () => AssociatedModel.Type)
                .OnChangeDo(a => OnPropertyChanged(() => Type))
                .Register(this);
            PropertyObserverFactory.CreateStatic(AssociatedModel, () => (AssociatedModel).DeviceCredentialsContent)
                .OnChangeDo(a => OnPropertyChanged(() => DeviceCredentialsContent))
                .Register(this);
            PropertyObserverFactory.CreateStatic(AssociatedModel, () => AssociatedModel.SystemType)
              .OnChangeDo(a => OnPropertyChanged(() => SystemType))
              .Register(this);
            PropertyObserverFactory.CreateStatic(AssociatedModel, () => (AssociatedModel).Tags)
             .OnChangeDo(a => OnPropertyChanged(() => Tags))
             .Register(this);
            // LogicalName is read through IGdsObject for the observed expression, while the
            // LogicalName property below reads it straight from the device model interface.
            PropertyObserverFactory.CreateStatic(AssociatedModel, () => (AssociatedModel as IGdsObject).LogicalName)
             .OnChangeDo(a => OnPropertyChanged(() => LogicalName))
             .Register(this);
            PropertyObserverFactory.CreateStatic(AssociatedModel, () => (AssociatedModel).LastDownload)
             .OnChangeDo(a => OnPropertyChanged(() => LastDownload))
             .Register(this);
            PropertyObserverFactory.CreateStatic(AssociatedModel, () => (AssociatedModel).DeviceId)
             .OnChangeDo(a => OnPropertyChanged(() => DeviceId))
             .Register(this);
            PropertyObserverFactory.CreateStatic(AssociatedModel, () => (AssociatedModel).IpConfigWasSet)
             .OnChangeDo(a => OnPropertyChanged(() => IpConfigWasSet))
             .Register(this);
            PropertyObserverFactory.CreateStatic(AssociatedModel, () => (AssociatedModel).IpConfiguration)
             .OnChangeDo(a => OnPropertyChanged(() => IpConfiguration))
             .Register(this);
            PropertyObserverFactory.CreateStatic(AssociatedModel, () => (AssociatedModel).IpConfigurationLastChanged)
             .OnChangeDo(a => OnPropertyChanged(() => IpConfigurationLastChanged))
             .Register(this);
            PropertyObserverFactory.CreateStatic(AssociatedModel, () => (AssociatedModel).InstallerNotes)
             .OnChangeDo(a => OnPropertyChanged(() => InstallerNotes))
             .Register(this);
        }
        /// <summary>
        /// Setters write only to the wrapped model and raise nothing themselves. For observed
        /// properties the notification on this wrapper comes back through the matching observer in
        /// the constructor.
        /// </summary>
        public ProductInfo ProductInformation
        {
            get => AssociatedModel.ProductInformation;
            set => AssociatedModel.ProductInformation = value;
        }
        public Version FirmwareVersion
        {
            get => AssociatedModel.FirmwareVersion;
            set => AssociatedModel.FirmwareVersion = value;
        }
        public string HardwareVersion
        {
            get => AssociatedModel.HardwareVersion;
            set => AssociatedModel.HardwareVersion = value;
        }
        public string Type
        {
            get => AssociatedModel.Type;
            set => AssociatedModel.Type = value;
        }
        /// <summary>
        /// Read-only pass-through with no observer, so a change to it on the wrapped model is not
        /// re-raised here.
        /// </summary>
        public string PackageId => AssociatedModel.PackageId;
        public SystemTypeEnum SystemType
        {
            get => AssociatedModel.SystemType;
            set => AssociatedModel.SystemType = value;
        }
        public IEnumerable<string> Tags
        {
            get => AssociatedModel.Tags;
            set => AssociatedModel.Tags = value;
        }
        public string LogicalName
        {
            get => AssociatedModel.LogicalName;
            set => AssociatedModel.LogicalName = value;
        }
        /// <summary>
        /// These addressing members and ForeignUrnAssociationCollection are read-only here. Each
        /// read returns whatever the wrapped model currently holds.
        /// </summary>
        public string AddressingSchemePrefix => AssociatedModel.AddressingSchemePrefix;
        public AddressingSchemePreSeparatorGroup AddressingSchemePreSeparatorGroup => AssociatedModel.AddressingSchemePreSeparatorGroup;
        public IEnumerable<QualifiedName> ForeignUrnAssociationCollection => AssociatedModel.ForeignUrnAssociationCollection;
        public DateTime? LastDownload
        {
            get => AssociatedModel.LastDownload;
            set => AssociatedModel.LastDownload = value;
        }
        /// <summary>
        /// LastDataSync, MacAddress and CommissioningState are forwarded both ways, but the
        /// constructor registers no observer for them.
        /// </summary>
        public DateTime? LastDataSync
        {
            get => AssociatedModel.LastDataSync;
            set => AssociatedModel.LastDataSync = value;
        }
        public string DeviceId
        {
            get => AssociatedModel.DeviceId;
            set => AssociatedModel.DeviceId = value;
        }
        public string MacAddress
        {
            get => AssociatedModel.MacAddress;
            set => AssociatedModel.MacAddress = value;
        }
        public bool IpConfigWasSet
        {
            get => AssociatedModel.IpConfigWasSet;
            set => AssociatedModel.IpConfigWasSet = value;
        }
        public IIpConfiguration IpConfiguration
        {
            get => AssociatedModel.IpConfiguration;
            set => AssociatedModel.IpConfiguration = value;
        }
        public DateTime? IpConfigurationLastChanged
        {
            get => AssociatedModel.IpConfigurationLastChanged;
            set => AssociatedModel.IpConfigurationLastChanged = value;
        }
        public CommissioningStateType CommissioningState
        {
            get => AssociatedModel.CommissioningState;
            set => AssociatedModel.CommissioningState = value;
        }
        public string InstallerNotes
        {
            get => AssociatedModel.InstallerNotes;
            set => AssociatedModel.InstallerNotes = value;
        }
        /// <summary>
        /// This one is observed in the constructor, so a change made on the wrapped model is raised
        /// here under the same name.
        /// </summary>
        public string DeviceCredentialsContent
        {
            get => AssociatedModel.DeviceCredentialsContent;
            set => AssociatedModel.DeviceCredentialsContent = value;
        }
        /// <summary>
        /// Passes the URN to the wrapped model unchanged. The result is visible through
        /// ForeignUrnAssociationCollection, which reads from that same model.
        /// </summary>
        public void SetForeignUrn(string urn)
        {
            AssociatedModel.SetForeignUrn(urn);
        }
    }
}
