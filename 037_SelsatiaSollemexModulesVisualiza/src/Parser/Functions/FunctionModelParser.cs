/*
 * Converts function models between syndication XML and objects. Create builds a FunctionModel from
 * the item id and the parameter-set factory and hands it to the base parsing. InternalParse fills
 * the scalar and custom-typed properties from named nodes and lets the parameter parser update the
 * parameter sets and parameters. Serialize writes the same node names back, so a property added in
 * one direction must be added in the other. The parameter parser is built once per instance, using
 * the generic parameter-set name for function models.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Modules.Visualization.Models.Functions;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.Visualization.Parser.Functions
{
    internal class FunctionModelParser : EntityParserBase
    {
        private readonly IParameterModelsParser parameterModelsParser;
        private readonly Func<IParameterSetsModel> parameterSetsCreator;

        public FunctionModelParser(
            Func<XElement, IXmlInterpreter> xmlInterpreterCreator,
            ITemplateFetcher templateFetcher,
            Func<string, IParameterModelsParser> parameterModelsParserCreator,
            Func<IParameterSetsModel> parameterSetsCreator)
            : base(xmlInterpreterCreator, templateFetcher)
        {
            // GenericParameterSetName is a static field declared further down, but static
            // initializers run before any instance constructor, so it is already set at this
            // point.
            parameterModelsParser = parameterModelsParserCreator(GenericParameterSetName);
            this.parameterSetsCreator = parameterSetsCreator;
        }

        public override EntityType Category
        {
            get { return EntityType.Function; }
        }

        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            IFunctionModel model = new FunctionModel(syndicationItem.Id, parameterSetsCreator);
            base.Parse(model, syndicationItem);
            return model;
        }

        public override XNode Serialize(IServiceObject model)
        {
            // The direct cast throws InvalidCastException for a non-function object. A null model
            // passes the cast and is caught by the check below.
            var function = (IFunctionModel)model;
            if (function == null)
            {
                throw new InvalidOperationException("The model can not be null.");
            }

            var xmlInterpreter = base.BeginSerialize(model);
            xmlInterpreter.SetNode("SmartIndex", function.SmartIndex);
            xmlInterpreter.SetNode("Urn", function.Urn);
            xmlInterpreter.SetNode("ChannelTypeId", function.ChannelTypeId);
            xmlInterpreter.SetNode("ChannelTypeUrn", function.ChannelTypeUrn);
            xmlInterpreter.SetNode("ChannelUrn", function.ChannelUrn);
            xmlInterpreter.SetNode("FullName", function.FullName);
            xmlInterpreter.SetNode("IconId", function.IconId);
            // Enum and boolean properties go through the custom-type setter, matching the
            // GetCustomTypeValue reads in InternalParse.
            xmlInterpreter.SetCustomTypeNode("AssignmentType", function.AssignmentType);
            xmlInterpreter.SetCustomTypeNode("AssignmentSelection", function.AssignmentSelection);
            xmlInterpreter.SetCustomTypeNode("UserRestricted", function.UserRestricted);
            xmlInterpreter.SetCustomTypeNode("SupportsTimer", function.SupportsTimer);

            XElement functionParamtersElement;
            System.Collections.Generic.IEnumerable<XElement> functionParamters;
            // The parameter parser yields a parameter-sets element and a sequence of parameter
            // elements. The sequence becomes the FunctionParameters children, and the element's
            // children become the ParameterSets children.
            parameterModelsParser.Serialize(
                function.ParameterSetsModel,
                function.Parameters,
                out functionParamtersElement,
                out functionParamters);

            xmlInterpreter.SetNodeElements("FunctionParameters", functionParamters);
            // When no parameter-sets element is produced, an empty sequence is written instead of
            // null.
            xmlInterpreter.SetNodeElements("ParameterSets", functionParamtersElement?.Elements() ?? Enumerable.Empty<XElement>());
            return xmlInterpreter.XmlFile;
        }

        protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject model)
        {
            // Unlike Serialize, this requires the concrete FunctionModel type. Any other
            // IFunctionModel implementation fails the as-cast and throws, just as null does.
            var function = model as FunctionModel;
            if (function == null)
            {
                throw new InvalidOperationException("The model can not be null.");
            }

            function.Urn = xmlInterpreter.GetNodeValue("Urn");
            function.ChannelTypeId = xmlInterpreter.GetNodeValue("ChannelTypeId");
            function.ChannelTypeUrn = xmlInterpreter.GetNodeValue("ChannelTypeUrn");
            function.ChannelUrn = xmlInterpreter.GetNodeValue("ChannelUrn");
            function.FullName = xmlInterpreter.GetNodeValue("FullName");
            function.IconId = xmlInterpreter.GetNodeValue("IconId");
            function.SmartIndex = xmlInterpreter.GetNodeValue("SmartIndex");
            function.AssignmentType = xmlInterpreter.GetCustomTypeValue<DataAssignmentType>("AssignmentType");
            function.AssignmentSelection = xmlInterpreter.GetCustomTypeValue<DataAssignmentSelection>("AssignmentSelection");
            function.UserRestricted = xmlInterpreter.GetCustomTypeValue<bool>("UserRestricted");
            function.SupportsTimer = xmlInterpreter.GetCustomTypeValue<bool>("SupportsTimer");

            // The nodes are passed in the same order as the serializer's outputs: ParameterSets
            // first, then FunctionParameters.
            parameterModelsParser.Update(
                function.ParameterSetsModel,
                function.Parameters,
                xmlInterpreter.GetNode("ParameterSets"),
                xmlInterpreter.GetNode("FunctionParameters"));
        }

        #region Private, read-only

        /// <summary>
        /// Computed once per type from the IFunctionModel interface and shared by all parser
        /// instances.
        /// </summary>
        private static readonly string GenericParameterSetName =
            GenericParameterSetNames.GetParameterSetName(typeof(IFunctionModel));

        #endregion
    }
}
