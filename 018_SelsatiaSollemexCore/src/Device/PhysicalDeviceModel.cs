/*
 * Models one physical device as an entity, with most properties routed through the base class's
 * Get and Set pair instead of their own backing fields. The constructor seeds those stored values,
 * so that before any assignment the getters return empty strings, an empty tag list, a fresh IP
 * configuration and the Initial commissioning state. PackageId is derived on each read from Type,
 * firmware version and hardware version, and ToString adds the entity name to the base class's
 * text.
 */
namespace Selsatia.Sollemex.Core.Device
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Universal.Types;
    using Selsatia.Sollemex.Universal.Collections;

    public class PhysicalDeviceModel : EntityModelBase, IPhysicalDeviceModel
    {
        public PhysicalDeviceModel(IIdObject idObject)
            : base(idObject)
        {
            // Get-only, so this listener collection is created once here and kept for the whole
            // lifetime of the model.
            WeakEventListenerCollection = new WeakEventListenerCollection();
            IpConfiguration = new IpConfiguration();
            EntityName = string.Empty;
            Type = string.Empty;
            DeviceId = string.Empty;
            // Firmware starts as null, unlike the string properties, so PackageId cannot be read
            // until FirmwareVersion has been assigned.
            FirmwareVersion = null;
            HardwareVersion = string.Empty;
            MacAddress = string.Empty;
            LogicalName = string.Empty;
            IpConfigWasSet = false;
            ProductInformation = new ProductInfo();
            Tags = new List<string>();
            // Starts as an empty array and, having no setter, cannot be replaced after
            // construction.
            ForeignUrnAssociationCollection = new QualifiedName[0];
            CommissioningState = CommissioningStateType.Initial;
        }

        public WeakEventListenerCollection WeakEventListenerCollection { get; }

        public string PackageId
        {
            // Built anew on every read, so it follows later changes to Type, FirmwareVersion or
            // HardwareVersion; the ToString call on FirmwareVersion requires that version to be
            // non-null.
            get { return DevicePackageIdBuilder.Create(Type, FirmwareVersion.ToString(), HardwareVersion); }
        }

        public string SmartIndex
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public string DeviceId
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public Version FirmwareVersion
        {
            get { return Get<Version>(); }
            set { Set(value); }
        }

        public string HardwareVersion
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public bool IpConfigWasSet
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public IIpConfiguration IpConfiguration
        {
            get { return Get<IIpConfiguration>(); }
            set { Set(value); }
        }

        public DateTime? IpConfigurationLastChanged
        {
            get { return Get<DateTime?>(); }
            set { Set(value); }
        }

        public string MacAddress
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public ProductInfo ProductInformation
        {
            get { return Get<ProductInfo>(); }
            set { Set(value); }
        }

        public SystemTypeEnum SystemType
        {
            get { return Get<SystemTypeEnum>(); }
            set { Set(value); }
        }

        public IEnumerable<string> Tags
        {
            get { return Get<IEnumerable<string>>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Unlike its neighbours, Type is a plain auto-property and is not stored through the base
        /// class's Get and Set.
        /// </summary>
        public string Type { get; set; }

        public string LogicalName
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public string AddressingSchemePrefix
        {
            // Fixed for every instance and not stored, so assigning other properties never changes
            // it.
            get { return "urn:gds:dev"; }
        }

        public AddressingSchemePreSeparatorGroup AddressingSchemePreSeparatorGroup
        {
            // Always the Device group, matching the fixed device prefix above.
            get { return AddressingSchemePreSeparatorGroup.Device; }
        }

        public IEnumerable<QualifiedName> ForeignUrnAssociationCollection { get; }

        public DateTime? LastDownload
        {
            get { return Get<DateTime?>(); }
            set { Set(value); }
        }

        public DateTime? LastDataSync
        {
            get { return Get<DateTime?>(); }
            set { Set(value); }
        }

        public CommissioningStateType CommissioningState
        {
            get { return Get<CommissioningStateType>(); }
            set { Set(value); }
        }

        public string InstallerNotes
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public string DeviceCredentialsContent
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public void SetForeignUrn(string urn)
        {
        }

        public override string ToString()
        {
            var valueToReturn = new StringBuilder();
            // AppendLine puts the base text and the name on separate lines, so the returned string
            // ends with a line break.
            valueToReturn.AppendLine(base.ToString());
            valueToReturn.AppendLine("Name " + EntityName);

            return valueToReturn.ToString();
        }
    }
}
