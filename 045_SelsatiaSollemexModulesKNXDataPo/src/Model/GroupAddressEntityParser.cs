/*
 * Turns syndication feed items into group address models and refreshes existing models from their
 * XML; serializing a model is not supported and throws. Create builds a model with the item's id,
 * a null name and value zero, then passes it to the base Parse. InternalParse reads Description,
 * EntityName and Value through the interpreter. UpdateProperties raises change notifications for
 * Description and Value.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.ConfigurationServiceClient.Model;
using Selsatia.Sollemex.Core.Contracts.ContractExtensions;
using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;
using System.ServiceModel.Syndication;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Parser;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Model
{
    public class GroupAddressEntityParser : EntityParserBase
    {
        public GroupAddressEntityParser(XmlInterpreterFallbackDecorator xmlInterpreter)
            : base(xmlInterpreter, null)
        { }

        protected override EntityType Category { get { return EntityType.GroupAddress; } }

        public override IServiceObject Create(SyndicationItem syndicationItem)
        {
            IGroupAddressModel model = new GroupAddressModel(syndicationItem.CreateIdObject(), null, default(ushort));
            Parse(model, syndicationItem);
            return model;
        }

        public override XElement Serialize(IServiceObject model)
        {
            throw new System.NotSupportedException();
        }

        protected override void InternalParse(IServiceObject serviceObject)
        {
            var groupAddressModel = serviceObject as GroupAddressModel;
            groupAddressModel.Description = this.XmlInterpreter.GetNodeValue("Description");
            groupAddressModel.Name = this.XmlInterpreter.GetNodeValue("EntityName");
            // The interpreter converts the node text to ushort, so only values from 0 to 65535 can
            // be held.
            groupAddressModel.Value = this.XmlInterpreter.GetCustomTypeValue<ushort>("Value");
        }

        protected override void UpdateProperties(IServiceObject serviceObject)
        {
            var model = serviceObject as GroupAddressModel;
            model.NotifyProperty(() => model.Description);
            model.NotifyProperty(() => model.Value);
        }
    }
}
