/*
 * Builds a keyed change-log model from a syndication item whose SubType equals the SubType
 * constant. InternalParse stores the Key, and stores the Parameter only when it is present and
 * non-empty. Both are written through the IKeyedChangeLogItemModel interface.
 */
using System;
using Selsatia.Sollemex.Core.ChangeLog.Models;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Interfaces.ChangeLog;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Types;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Core.ChangeLog.Parser
{
    public class KeyedChangeLogItemParser : EntityParserBase, IChangeLogItemParser
    {
        /// <summary>
        /// CanExecute compares this ordinally and case-sensitively against the item's SubType node.
        /// </summary>
        private const string SubType = "Keyed";

        public KeyedChangeLogItemParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator)
            : base(xmlInterpreterCreator)
        {
        }

        public override EntityType Category => EntityType.ChangeLog;

        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            var model = new KeyedChangeLogItemModel(syndicationItem.Id);
            this.Parse(model, syndicationItem);

            return model;
        }

        public override bool CanExecute(XElement xml) => this.CreateXmlInterpreter(xml).GetNodeValue("SubType").Equals(SubType);

        protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject model)
        {
            IKeyedChangeLogItemModel changeLogModel = (KeyedChangeLogItemModel)model;

            changeLogModel.Key = xmlInterpreter.GetNodeValue("Key");

            var parameter = xmlInterpreter.GetNodeValue("Parameter");
            // A null or empty Parameter node leaves the model's Parameter at whatever value it
            // already holds, rather than overwriting it with an empty value.
            if (!string.IsNullOrEmpty(parameter))
            {
                changeLogModel.Parameter = parameter;
            }
        }
    }
}
