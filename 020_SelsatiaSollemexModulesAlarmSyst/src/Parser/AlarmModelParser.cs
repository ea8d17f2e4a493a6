/*
 * Builds alarm entities from syndication items: Create makes an AlarmModel keyed by the item's Id
 * and hands it to the inherited Parse, while InternalParse only checks that the model is an
 * IAlarmModel and reads no fields of its own.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Model;
using Selsatia.Sollemex.NotTranslatedResources;
using Selsatia.Sollemex.Universal.Types;
using System;
using System.Xml.Linq;

using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
namespace Selsatia.Sollemex.Modules.AlarmSystem.Parser
{
    /// <summary>
    /// Specialized parser for the Alarm domain.
    /// </summary>
    public class AlarmModelParser : EntityParserBase
    {
        public AlarmModelParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator, ITemplateFetcher templateFetcher)
            : base(xmlInterpreterCreator, templateFetcher)
        {
        }

        public override EntityType Category
        {
            get { return EntityType.Alarm; }
        }

        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            IAlarmModel alarmModel = new AlarmModel(syndicationItem.Id);
            this.Parse(alarmModel, syndicationItem);

            return alarmModel;
        }

        public override XElement GetXmlTemplate()
        {
            // XElement.Parse builds a new tree on each call, so a caller may edit the returned
            // template without changing what the next caller gets.
            return XElement.Parse(SpecializedXmlTemplates.AlarmTemplate);
        }

        protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject model)
        {
            // A null model and a model of any other type both fail this cast and throw.
            if ((model as IAlarmModel) == null)
            {
                throw new InvalidOperationException("The alarm model is null. Can't run the internal parse");
            }
        }
    }
}
