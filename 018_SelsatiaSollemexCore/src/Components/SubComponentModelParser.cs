namespace Selsatia.Sollemex.Core.Components;

using System;
using System.Xml.Linq;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
using Selsatia.Sollemex.Universal.Types;

/// <summary>
/// Reads sub-component models from syndication items and writes them back as XML, using the shared
/// component parsing logic.
/// </summary>
public class SubComponentModelParser : ComponentModelParserBase
{
    /// <summary>
    /// Initializes a new instance of the <see cref="SubComponentModelParser"/> class.
    /// </summary>
    /// <param name="xmlInterpreterCreator">The XML interpreter creator.</param>
    /// <param name="templateFetcher">The template fetcher.</param>
    /// <param name="parameterModelsParserCreator">The parameter models models parser creator.</param>
    /// <param name="parameterSetsCreator">The parameter sets creator.</param>
    /// <param name="slotDefinitionsModelParser">The slot definitions model parser.</param>
    public SubComponentModelParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator, ITemplateFetcher templateFetcher, Func<string, IParameterModelsParser> parameterModelsParserCreator, Func<IParameterSetsModel> parameterSetsCreator, ISlotDefinitionsModelParser slotDefinitionsModelParser)
        : base(xmlInterpreterCreator, templateFetcher, parameterModelsParserCreator, parameterSetsCreator, slotDefinitionsModelParser)
    {
    }

    public override EntityType Category => EntityType.GenericSubComponent;

    /// <summary>
    /// Creates the specified syndication item.
    /// </summary>
    /// <param name="syndicationItem">The syndication item.</param>
    /// <returns>The resulting model.</returns>
    public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
    {
        // The model takes its id from the syndication item. Parameter sets come from the creator
        // shared with this parser.
        var model = new SubComponentModel(syndicationItem.Id, this.ParameterSetsCreator);

        // Parsing fills the model in place, so the model must already exist before this call.
        this.Parse(model, syndicationItem);

        return model;
    }

    /// <summary>
    /// Accepts only ISubComponentModel instances and throws for anything else. The base output is
    /// passed through an XML interpreter, and that interpreter's file is returned.
    /// </summary>
    public override XNode Serialize(IServiceObject model)
    {
        if (!(model is ISubComponentModel subComponentModel))
        {
            throw new ArgumentNullException(nameof(model));
        }

        // The as-cast yields null if the base serializer returns a node that is not an element.
        XElement xmlElement = base.Serialize(model) as XElement;
        return this.CreateXmlInterpreter(xmlElement).XmlFile;
    }

    /// <summary>
    /// Parses specific data.
    /// </summary>
    /// <param name="xmlInterpreter">The XML interpreter.</param>
    /// <param name="model">The model.</param>
    protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject model)
    {
        // No sub-component-specific data is parsed beyond the base class.
        base.InternalParse(xmlInterpreter, model);
    }
}
