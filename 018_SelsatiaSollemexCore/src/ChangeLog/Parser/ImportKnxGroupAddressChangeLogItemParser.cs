/*
 * Builds a change-log model for a KNX group-address import from a syndication item whose SubType
 * is exactly "ImportKnxGroupAddresses". Create makes an ImportKnxGroupAddressesChangeLogItemModel
 * with the item's Id and hands it, with the item, to the inherited Parse. InternalParse copies the
 * import URL and the file name onto it.
 */
using System;
using Selsatia.Sollemex.Core.ChangeLog.Models;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Interfaces.ChangeLog;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Types;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Core.ChangeLog.Parser
{
    public class ImportKnxGroupAddressChangeLogItemParser : EntityParserBase, IChangeLogItemParser
    {
        public ImportKnxGroupAddressChangeLogItemParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator)
            : base(xmlInterpreterCreator)
        {
        }

        public override EntityType Category => EntityType.ChangeLog;

        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            var model = new ImportKnxGroupAddressesChangeLogItemModel(syndicationItem.Id);
            this.Parse(model, syndicationItem);

            return model;
        }

        public override bool CanExecute(XElement xml) => this.CreateXmlInterpreter(xml).GetNodeValue("SubType").Equals("ImportKnxGroupAddresses");

        protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject serviceObject)
        {
            // The cast holds for models made by Create; any other IServiceObject throws
            // InvalidCastException.
            var model = (ImportKnxGroupAddressesChangeLogItemModel)serviceObject;
            model.ImportUrl = xmlInterpreter.GetNodeValue("ImportUrl");
            model.FileName = xmlInterpreter.GetNodeValue("FileName");
        }
    }
}
