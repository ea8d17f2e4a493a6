/*
 * Shared base for the wireless alarm component models. It holds identity and descriptive data,
 * marks itself enabled and visible on construction, and answers the addressing-scheme members of
 * IAlarmComponentModel with fixed values. SmartIndex, HardwareId and LogicalName are kept in the
 * base entity's Get/Set storage, while SystemType, TypeUrn, IconId, Enabled and Visible are plain
 * auto-properties.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models
{
    using System.Collections.Generic;
    using ConfigurationService.Contracts.SlotDefinition;
    using ConfigurationServiceClient.Contracts;
    using Core.Contracts;
    using Core.Contracts.Components;
    using Core.Contracts.SlotDefinition;
    using Core.Contracts.SlotDefinitions;
    using Universal.Types;

    /// <summary>
    /// The class-level slot information uses the AlarmComponent prefix and, unlike the channel
    /// model, sets DefinesHostSlots.
    /// </summary>
    [HasSlotInformation(Prefix = "AlarmComponent", ItemList = "DefaultVisualizations", RelationReference = "HostModelDefaultVisualizations", RelationSync = true, DefinesHostSlots = true)]
    public class AlarmComponentModelBase: EntityModelBase, IAlarmComponentModel
    {
        public AlarmComponentModelBase(IIdObject idObject)
            : base(idObject)
        {
            // Enabled and Visible are bool auto-properties, so without these two assignments they
            // would start false.
            Enabled = true;
            Visible = true;
            // This is an empty array rather than null, so callers can enumerate it without a null
            // check. Since the property is get-only, nothing can replace the collection after
            // construction.
            ForeignUrnAssociationCollection = new QualifiedName[0];
        }

        #region Properties

        /// <summary>
        /// Stored through the base entity's Get/Set accessors, unlike the auto-properties declared
        /// alongside it.
        /// </summary>
        public string SmartIndex
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public SystemTypeEnum SystemType { get; set; }

        public string TypeUrn { get; set; }

        public string IconId { get; set; }

        public string HardwareId
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public bool Enabled { get; set; }

        public bool Visible { get; set; }

        public string LogicalName
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        #endregion

        #region IAlarmComponentModel implementation

        /// <summary>
        /// All alarm components share the "urn:gds:cmp" prefix with the ComponentAndChannel group.
        /// </summary>
        public string AddressingSchemePrefix => "urn:gds:cmp";

        public AddressingSchemePreSeparatorGroup AddressingSchemePreSeparatorGroup => AddressingSchemePreSeparatorGroup.ComponentAndChannel;

        public IEnumerable<QualifiedName> ForeignUrnAssociationCollection { get; }

        /// <summary>
        /// The URN passed in is discarded, so ForeignUrnAssociationCollection stays the empty array
        /// set in the constructor.
        /// </summary>
        public void SetForeignUrn(string urn)
        {
            // Nothing to do here.
        }

        #endregion
    }
}
