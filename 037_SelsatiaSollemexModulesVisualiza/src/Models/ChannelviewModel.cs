/*
 * Holds a channel view entity: settable properties for a channel type, its data assignment and
 * timer support, plus fixed addressing values and a foreign-URN hook. The constructor fixes the
 * qualified names for which the object accepts foreign URNs. SetForeignUrn stores whatever URN it
 * receives in ChannelUrn.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.Visualization.Models
{
    public class ChannelviewModel : EntityModelBase, IChannelviewModel
    {
        public ChannelviewModel(IIdObject id) : base(id)
        {
            // The list is set once here and has no setter, so every instance accepts foreign URNs
            // for channel views only.
            ForeignUrnAssociationCollection = new[] { Selsatia.Sollemex.Universal.Types.QualifiedName.ChannelViews };
        }

        public string Urn { get; set; }
        public string ChannelTypeId { get; set; }

        public DataAssignmentType AssignmentType { get; set; }

        public bool UserRestricted { get; set; }

        public DataAssignmentSelection AssignmentSelection { get; set; }

        public bool SupportsTimer { get; set; }

        public string ChannelTypeUrn { get; set; }
        public string LogicalName { get; set; }

        /// <summary>
        /// The Urn that is referencing this channel by using SlotUrn (see <see cref="IODeviceSlot"/>)
        /// </summary>
        public string ChannelUrn { get; set; }

        public string AddressingSchemePrefix => "urn:gds:chv";

        public AddressingSchemePreSeparatorGroup AddressingSchemePreSeparatorGroup =>
            AddressingSchemePreSeparatorGroup.ChannelView;

        /// <summary>
        /// <see cref="ISlotConnectableChannel.ForeignUrnAssociationCollection"/>
        /// </summary>
        public IEnumerable<QualifiedName> ForeignUrnAssociationCollection { get; }

        /// <summary>
        /// <see cref="ISlotConnectableChannel.SetForeignUrn"/>
        /// </summary>
        public void SetForeignUrn(string urn)
        {
            // Overwrites ChannelUrn unconditionally, so the last URN passed wins.
            ChannelUrn = urn;
        }
    }
}
