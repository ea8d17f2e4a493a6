/*
 * Holds a datapoint view entity: type and datapoint URNs, a logical name, a position index and
 * fixed addressing values. Both constructors set the same four qualified names for which foreign
 * URNs are accepted. Only the second sets Index, which otherwise stays 0 until assigned.
 * SetForeignUrn stores whatever URN it receives in DatapointUrn.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.Visualization.Models.Functions
{
    public class DatapointviewModel : EntityModelBase, IDatapointviewModel
    {
        public DatapointviewModel(IIdObject idObject) : base(idObject)
        {
            // Unlike the channel view, this list covers datapoint views, datapoints, datapoint
            // interfaces and GdsExtension, and it cannot change after construction.
            ForeignUrnAssociationCollection = new[] { Selsatia.Sollemex.Universal.Types.QualifiedName.DatapointViews, Selsatia.Sollemex.Universal.Types.QualifiedName.Datapoint, Selsatia.Sollemex.Universal.Types.QualifiedName.DataPointInterface, Selsatia.Sollemex.Universal.Types.QualifiedName.GdsExtension };
        }

        public DatapointviewModel(IIdObject idObject, int index) : base(idObject)
        {
            ForeignUrnAssociationCollection = new[] { Selsatia.Sollemex.Universal.Types.QualifiedName.DatapointViews, Selsatia.Sollemex.Universal.Types.QualifiedName.Datapoint, Selsatia.Sollemex.Universal.Types.QualifiedName.DataPointInterface, Selsatia.Sollemex.Universal.Types.QualifiedName.GdsExtension };
            this.Index = index;
        }

        public string TypeUrn { get; set; }

        public string DatapointUrn { get; set; }

        public string LogicalName { get; set; }

        public string AddressingSchemePrefix => "urn:gds:dpv";

        public AddressingSchemePreSeparatorGroup AddressingSchemePreSeparatorGroup =>
            AddressingSchemePreSeparatorGroup.DataPointView;

        public IEnumerable<QualifiedName> ForeignUrnAssociationCollection { get; }
        public int Index { get; set; }

        /// <summary>
        /// <see cref="IDatapointviewModel.SetForeignUrn"/>
        /// </summary>
        public void SetForeignUrn(string urn)
        {
            // Overwrites any earlier value, so the last URN passed wins.
            DatapointUrn = urn;
        }
    }
}
