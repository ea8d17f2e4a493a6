/*
 * Wraps an imported KNX project group address as a serializable template. The constructor passes
 * id, name, description and address to the base constructor. It then copies style, data point type
 * id and object size, which that constructor does not take. Serialize hands this object to the
 * information serializer to produce the XML.
 */
using System.Xml.Linq;

using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.KNXDataPoint.DAL;
using Selsatia.Sollemex.Modules.KNXDataPoint.KnxImport;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Model
{
    public class KnxGroupAddressInformationTemplate : KnxProjGroupAddress, ISerializableTemplate
    {
        private readonly KnxGroupAddressInformationSerializer informationSerializer;

        public KnxGroupAddressInformationTemplate(KnxProjGroupAddress knxProjGroupAddress, KnxGroupAddressInformationSerializer informationSerializer)
            : base(knxProjGroupAddress.Id, knxProjGroupAddress.Name, knxProjGroupAddress.Description, knxProjGroupAddress.Address)
        {
            this.informationSerializer = informationSerializer;

            GroupAddressStyle = knxProjGroupAddress.GroupAddressStyle;
            DatapointTypeRefId = knxProjGroupAddress.DatapointTypeRefId;
            ObjectSize = knxProjGroupAddress.ObjectSize;
        }

        public XElement Serialize()
        {
            return informationSerializer.Serialize(this);
        }
    }
}
