/*
 * Holds a group address for export and delegates its XML form to the injected serializer, which
 * writes Name, Description and Value into a fetched template. The constructor sets only
 * description and value, so Name and Style keep their defaults until they are assigned.
 */
using System;
using System.Xml.Linq;
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Model
{
    public class GroupAddressTemplate : IGroupAddressTemplate
    {
        private readonly IGroupAddressTemplateSerializer groupAddressTemplateSerializer;

        public GroupAddressTemplate(string description, ushort value, IGroupAddressTemplateSerializer groupAddressTemplateSerializer)
        {
            this.Description = description;
            this.Value = value;
            this.groupAddressTemplateSerializer = groupAddressTemplateSerializer;
        }

        public string Name { get; set; }
        public GroupAddressStyleEnum Style { get; set; }
        public string Description { get; set; }
        public UInt16 Value { get; set; }

        public XElement Serialize()
        {
            return groupAddressTemplateSerializer.Serialize(this);
        }
    }
}
