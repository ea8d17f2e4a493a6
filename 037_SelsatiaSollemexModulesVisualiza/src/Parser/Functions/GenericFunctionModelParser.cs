/*
 * Converts a GenericFunctionModel to and from its XML form. Create builds a model carrying the
 * syndication item's id and passes both to the inherited Parse. InternalParse, an override of the
 * base class, reads the scalar nodes first and then the two parameter groups. Serialize runs the
 * base serialization, writes the same scalar nodes, then writes function parameters under
 * FunctionParameters and app-specific parameter sets under Parameters, and returns the
 * interpreter's XmlFile. Both directions work through the XmlInterpreter held by the base class,
 * and the nested ParameterSetParser handles the ParameterSet and Parameter elements.
 */
namespace Selsatia.Sollemex.Modules.Visualization.Parser.Functions
{
    using Sollemex.ConfigurationServiceClient.Contracts;
    using Sollemex.Core.Contracts;
    using Sollemex.Core.Contracts.Parameter;
    using Sollemex.Modules.Visualization.Models.Functions;
    using Sollemex.Universal.Infrastructure;
    using Sollemex.Universal.Types;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    internal class GenericFunctionModelParser : EntityParserBase
    {
        /// <summary>
        /// Created once by the constructor from the creator, called with "Visu", and shared by
        /// Serialize and InternalParse for the FunctionParameters node.
        /// </summary>
        private readonly IParameterModelParser parameterModelParser;
        /// <summary>
        /// Kept as a factory rather than an instance, so each Serialize and InternalParse call gets
        /// a fresh parameter-set parser.
        /// </summary>
        private readonly Func<IParameterSetParser> createParameterSetParser;

        public GenericFunctionModelParser(
            IXmlInterpreter xmlInterpreter,
            ITemplateFetcher templateFetcher,
            Func<string, IParameterModelParser> parameterModelParserCreator,
            Func<IParameterSetParser> createParameterSetParser)
            : base(xmlInterpreter, templateFetcher)
        {
            this.createParameterSetParser = createParameterSetParser;
            this.parameterModelParser = parameterModelParserCreator("Visu");
        }

        public override EntityType Category
        {
            get { return EntityType.GenericFunction; }
        }

        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            var model = new GenericFunctionModel(syndicationItem.Id);
            Parse(model, syndicationItem);
            return model;
        }

        public override XNode Serialize(IServiceObject model)
        {
            var genericFunction = (GenericFunctionModel)model;
            // The direct cast lets a null model through, and this check rejects it; a model of
            // another type fails earlier, at the cast itself, with an InvalidCastException.
            if (genericFunction == null)
            {
                throw new InvalidOperationException("The model can not be null.");
            }

            // Runs the base serialization first and discards its return value; the node writes
            // below go into the same XmlInterpreter, whose XmlFile is returned at the end.
            base.Serialize(model);

            XmlInterpreter.SetNode("SmartIndex", genericFunction.SmartIndex);
            XmlInterpreter.SetNode("Urn", genericFunction.Urn);
            XmlInterpreter.SetNode("ChannelTypeUrn", genericFunction.ChannelTypeUrn);
            XmlInterpreter.SetNode("FullName", genericFunction.FullName);
            XmlInterpreter.SetNode("IconId", genericFunction.IconId);

            // Parse function parameters
            var parameterNodes = this.parameterModelParser.Serialize(this.parameterModelParser.EvaluateUnusedParameters(genericFunction.Parameters));
            // The parameters are first filtered through EvaluateUnusedParameters, and the
            // resulting elements are written under the FunctionParameters node.
            XmlInterpreter.SetNodeElements("FunctionParameters", parameterNodes);

            // Parse app specific data
            var parameterSetNodes = this.createParameterSetParser().Serialize(genericFunction.AppSpecificData);
            // App-specific data goes under a node named Parameters, separate from
            // FunctionParameters; InternalParse reads both back from these same names.
            XmlInterpreter.SetNodeElements("Parameters", parameterSetNodes);

            return this.XmlInterpreter.XmlFile;
        }

        protected override void InternalParse(IServiceObject model)
        {
            // Unlike Serialize, the as-cast turns a model of another type into null, so a wrong
            // type and a null model both end in this exception.
            var genericFunction = model as GenericFunctionModel;
            if (genericFunction == null)
            {
                throw new InvalidOperationException("The model can not be null.");
            }

            genericFunction.Urn = XmlInterpreter.GetNodeValue("Urn");
            genericFunction.ChannelTypeUrn = XmlInterpreter.GetNodeValue("ChannelTypeUrn");
            genericFunction.FullName = XmlInterpreter.GetNodeValue("FullName");
            genericFunction.IconId = XmlInterpreter.GetNodeValue("IconId");
            genericFunction.SmartIndex = XmlInterpreter.GetNodeValue("SmartIndex");

            // Parsing function parameters
            this.parameterModelParser.UpdateParameters(genericFunction.Parameters, XmlInterpreter.GetNode("FunctionParameters"));

            // Parse app specific data
            this.createParameterSetParser().UpdateParameters(genericFunction.AppSpecificData, XmlInterpreter.GetNode("Parameters"));
        }

        /// <summary>
        /// Maps a Parameters collection to ParameterSet elements in the configuration namespace and
        /// back; each element carries its key in a Set attribute and has one Parameter child per
        /// entry.
        /// </summary>
        internal class ParameterSetParser : IParameterSetParser
        {
            /// <summary>
            /// Called once for each XML element read, so every element gets its own interpreter
            /// instead of sharing one.
            /// </summary>
            private readonly Func<IXmlInterpreter> createXmlInterpreter;

            public ParameterSetParser(Func<IXmlInterpreter> createXmlInterpreter)
            {
                this.createXmlInterpreter = createXmlInterpreter;
            }

            /// <summary>
            /// Evaluated lazily: nothing is built until the caller enumerates, and each enumeration
            /// builds the elements again. Example: a set with key "A" holding x=1 yields a
            /// ParameterSet with Set="A" and one Parameter with Key="x" and Value="1".
            /// </summary>
            public IEnumerable<XElement> Serialize(Parameters parameterSets)
            {
                foreach (var set in parameterSets)
                {
                    yield return new XElement(XmlNamespace.Configuration + "ParameterSet", 
                        new XAttribute("Set", set.Key), 
                        this.SerializeParameters(set));
                }
            }

            public void UpdateParameters(Parameters appSpecificData, XElement appSpecificParamterXml)
            {
                // A null element leaves appSpecificData unchanged.
                if (appSpecificParamterXml == null)
                {
                    return;
                }

                var xmlInterpreter = this.createXmlInterpreter();
                xmlInterpreter.XmlFile = appSpecificParamterXml;
                // Select is lazy, so CreateParamterSet runs only when Update enumerates the sets.
                var parameterSets = xmlInterpreter.GetNodes("ParameterSet").Select(this.CreateParamterSet);
                appSpecificData.Update(parameterSets);
            }

            private IEnumerable<XElement> SerializeParameters(IEnumerable<Parameters.Parameter> parameterSetParameters)
            {
                foreach (var parameter in parameterSetParameters)
                {
                    // A null value drops the Value attribute, because XElement ignores null
                    // content. When parsing, the missing attribute casts back to a null Value, so
                    // null survives the round trip.
                    yield return new XElement(
                        XmlNamespace.Configuration + "Parameter",
                        new XAttribute("Key", parameter.Key),
                        parameter.Value == null ? null : new XAttribute("Value", parameter.Value)
                    );
                }
            }

            private Parameters.ParameterSet CreateParamterSet(XElement xml)
            {
                var xmlInterpreter = this.createXmlInterpreter();
                xmlInterpreter.XmlFile = xml;

                return new Parameters.ParameterSet(xmlInterpreter.GetNodes("Parameter").Select(node => new Parameters.Parameter
                {
                    Key = (string)node.Attribute("Key"),
                    Value = (string)node.Attribute("Value")
                }))
                {
                    // Missing Set or Key attributes turn into null keys through the string cast
                    // instead of raising an error.
                    Key = (string)xml.Attribute("Set")
                };
            }
        }
    }
}
