#region Using Directives

using System;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal.Types;

#endregion

namespace Sollemex.LogicModule.Editor.Models
{
    internal class LogicModelParser : EntityParserBase, IEntityParser
    {
        public LogicModelParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator, ITemplateFetcher templateFetcher)
            : base(xmlInterpreterCreator, templateFetcher)
        {
        }

        /// <summary>
        ///     Gets the category.
        /// </summary>
        /// <value>
        ///     The category.
        /// </value>
        public override EntityType Category => EntityType.Logic;

        /// <summary>
        ///     Creates an entity model based on the <see cref="SimpleSyndicationItem" />.
        /// </summary>
        /// <param name="syndicationItem">
        ///     The syndication item.
        /// </param>
        /// <returns>
        ///     The <see cref="IServiceObject" />.
        /// </returns>
        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            // The model is built from the item id, then filled by the base parse step.
            var logicModel = new LogicModel(syndicationItem.Id);
            Parse(logicModel, syndicationItem);
            return logicModel;
        }

        /// <summary>
        /// The logic model has no fields of its own; this only checks that the base parse passed a
        /// LogicModel.
        /// </summary>
        protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject model)
        {
            if (!(model is LogicModel))
            {
                throw new InvalidOperationException("The logic model is null. Can't run the internal parse");
            }
        }
    }
}
