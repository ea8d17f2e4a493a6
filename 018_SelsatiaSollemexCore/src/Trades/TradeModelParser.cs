/*
 * Builds and writes trade models for feed entries. Create makes a TradeModel through the
 * overridable CreateModel, then runs the base Parse, and InternalParse adds the trade flags after
 * the base fields. Serialize extends the base XML with ShowHierarchical only, and CanExecute
 * accepts XML whose Type node reads Trade.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Trades
{
    public class TradeModelParser : TypedElementModelParser
    {
        public TradeModelParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator, ITemplateFetcher templateFetcher)
            : base(xmlInterpreterCreator, templateFetcher)
        {
        }

        public override EntityType Category
        {
            get { return EntityType.Trade; }
        }

        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            var model = CreateModel(syndicationItem);
            Parse(model, syndicationItem);

            return model;
        }

        public override XNode Serialize(IServiceObject model)
        {
            var tradeModel = model as ITradeModel;
            // Any model that is not an ITradeModel, not only null, ends in ArgumentNullException.
            if (tradeModel == null)
            {
                throw new ArgumentNullException("model");
            }

            var node = base.Serialize(model) as XElement;
            var serializer = CreateXmlInterpreter(node);

            // XmlConvert writes the flag as lowercase true or false. IsVisible is not written at
            // all.
            serializer.SetNode("ShowHierarchical", XmlConvert.ToString(tradeModel.ShowHierarchical));

            return serializer.XmlFile;
        }

        public override bool CanExecute(XElement xml)
        {
            // string.Equals is ordinal and case-sensitive, so trade or TRADE does not match.
            return CreateXmlInterpreter(xml).GetNodeValue("Type").Equals("Trade");
        }

        protected virtual ITradeModel CreateModel(SimpleSyndicationItem syndicationItem)
        {
            return new TradeModel(syndicationItem.Id);
        }

        protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject model)
        {
            var tradeModel = model as ITradeModel;

            // The type is checked before base.InternalParse, so the base never runs on a model of
            // the wrong type.
            if (!(model is ITradeModel))
            {
                throw new InvalidOperationException("The user set model is null. Can't run the internal parse");
            }

            base.InternalParse(xmlInterpreter, model);

            // IsVisible is set to true on every parse rather than read from the XML.
            tradeModel.IsVisible = true;
            tradeModel.ShowHierarchical = xmlInterpreter.GetCustomTypeValue<bool>("ShowHierarchical");
        }

        protected override void UpdateProperties(IServiceObject model)
        {
            base.UpdateProperties(model);
        }
    }
}
