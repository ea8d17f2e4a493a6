/*
 * Converts right entities between syndication items and XML. Create builds a RightModel from the
 * item's id and fills it through the base Parse, which uses InternalParse to read the boolean
 * "Read", "Write" and "Configure" nodes. Serialize writes the same three nodes back through the
 * interpreter started by BeginSerialize. UpdateProperties adds change notifications for the three
 * flags after the base notifications.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Rights;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Rights
{
    /// <summary>
    /// Implements an <see cref="EntityParserBase"/> for the right model.
    /// </summary>
    public class RightModelParser : EntityParserBase
    {
        public RightModelParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator, ITemplateFetcher templateFetcher)
            : base(xmlInterpreterCreator, templateFetcher)
        {
        }

        /// <inheritdoc cref="AggregateParserBase.Category"/>
        public override EntityType Category => EntityType.Right;

        /// <inheritdoc cref="AggregateParserBase.Create"/>
        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            var aggregate = new RightModel(syndicationItem.Id);
            this.Parse(aggregate, syndicationItem);
            return aggregate;
        }

        /// <inheritdoc cref="AggregateParserBase.Serialize"/>
        public override XNode Serialize(IServiceObject model)
        {
            var rightModel = model as RightModel;
            // Any model that is not a RightModel, null included, is rejected with
            // ArgumentNullException before serialization starts.
            if (rightModel == null)
            {
                throw new ArgumentNullException(nameof(model));
            }

            var interpreter = this.BeginSerialize(model);
            // XmlConvert writes booleans as lowercase "true" or "false", the XML Schema form.
            interpreter.SetNode("Read", XmlConvert.ToString(rightModel.Read));
            interpreter.SetNode("Write", XmlConvert.ToString(rightModel.Write));
            interpreter.SetNode("Configure", XmlConvert.ToString(rightModel.Configure));
            return interpreter.XmlFile;
        }

        /// <inheritdoc cref="AggregateParserBase.InternalParse"/>
        protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject model)
        {
            var ruleModel = model as IRightModel;
            // Models that do not implement IRightModel are rejected here, so ruleModel is non-null
            // for the assignments below.
            if (!(model is IRightModel))
            {
                throw new InvalidOperationException("The model is not a RuleModel. Can't run the internal parse");
            }

            ruleModel.Read = xmlInterpreter.GetCustomTypeValue<bool>("Read");
            ruleModel.Write = xmlInterpreter.GetCustomTypeValue<bool>("Write");
            ruleModel.Configure = xmlInterpreter.GetCustomTypeValue<bool>("Configure");
        }

        protected override void UpdateProperties(IServiceObject model)
        {
            base.UpdateProperties(model);
            var rightModel = model as RightModel;
            // The null-conditional calls mean a model that is not a RightModel gets only the base
            // notifications.
            rightModel?.NotifyProperty(() => rightModel.Read);
            rightModel?.NotifyProperty(() => rightModel.Write);
            rightModel?.NotifyProperty(() => rightModel.Configure);
        }
    }
}
