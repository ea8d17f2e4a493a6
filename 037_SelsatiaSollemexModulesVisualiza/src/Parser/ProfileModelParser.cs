/*
 * Handles typed elements whose Type node is Profile, which is the check CanExecute makes. Parsing
 * runs the base typed-element parse, then hands the TypedElementParameters node to a parameter
 * parser bound to the profile parameter set. Serializing runs the base serializer, then rebuilds
 * that parameter section. Each template parameter keeps its place and takes the model's value for
 * the same id, and the model's parameters with ids the template lacks are appended after them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.User.Model;
using Selsatia.Sollemex.Modules.Visualization.Models;
using Selsatia.Sollemex.NotTranslatedResources;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.Visualization.Parser
{
    public class ProfileModelParser : TypedElementModelParser
    {
        const string Id = "id";
        /// <summary>
        /// Computed once per type from IProfileModel, then given to the parameter parser factory in
        /// the constructor.
        /// </summary>
        static readonly string GenericParameterSetName = GenericParameterSetNames.GetParameterSetName(typeof(IProfileModel));
        readonly IParameterModelsParser parameterModelsParser;

        public ProfileModelParser(System.Func<XElement, Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IXmlInterpreter> xmlInterpreterCreator, Selsatia.Sollemex.ConfigurationServiceClient.Contracts.ITemplateFetcher templateFetcher, System.Func<string, IParameterModelsParser> parameterModelsParserCreator) : base(xmlInterpreterCreator, templateFetcher)
        {
            parameterModelsParser = parameterModelsParserCreator(GenericParameterSetName);
        }

        public override XElement GetXmlTemplate()
        {
            // Parsed again on every call, so each caller gets its own tree to change.
            return XElement.Parse(SpecializedXmlTemplates.ProfileTemplate);
        }

        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            var returnValue = new ProfileModel(syndicationItem.Id);
            Parse(returnValue, syndicationItem);
            return returnValue;
        }

        public override XNode Serialize(IServiceObject model)
        {
            if(model is ProfileModel profileSetModel)
            {
                var xElement = base.Serialize(model) as XElement;
                var xmlInterpreter = CreateXmlInterpreter(xElement);
                // ToArray runs the lazy merge to completion before SetNodeElements replaces the
                // section it reads from.
                var parameterNodes = ReceiveParameters(xmlInterpreter, profileSetModel).ToArray();
                xmlInterpreter.SetNodeElements("TypedElementParameters", parameterNodes);
                return xmlInterpreter.XmlFile;
            }

            // Any model that is not a ProfileModel, null included, ends here.
            throw new System.ArgumentNullException("model");
        }

        /// <summary>
        /// Merges by the "id" attribute. For example, template nodes a and b and model parameters
        /// a=5 and c=7 give a with value 5, b unchanged, then c.
        /// </summary>
        public IEnumerable<XElement> ReceiveParameters(IXmlInterpreter xmlInterpreter, ProfileModel profile)
        {
            var parameterNode = xmlInterpreter.GetNode("TypedElementParameters");
            // With no parameter section in the XML, the sequence is empty.
            if(parameterNode == null) yield break;
            var parameterNodes = parameterNode.Elements().ToArray();
            if(parameterNodes == null) yield break;
            // Only the second output, the serialized parameter elements, is used.
            parameterModelsParser.Serialize(null, profile.Parameters, out var _, out var profileSetParameters);
            // A null result counts as no model parameters.
            var profileParameters = profileSetParameters?.ToArray() ?? new XElement[0];
            foreach(var xElement in parameterNodes)
            {
                var templateId = xElement.Attribute(Id)?.Value;
                // Template nodes without a usable id pass through unchanged.
                if(templateId != null && !string.IsNullOrWhiteSpace(templateId))
                {
                    var profileParameter =
                        profileParameters.FirstOrDefault(param => templateId.Equals(param.Attribute(Id)?.Value));
                    if(profileParameter != null)
                        xElement.Value = profileParameter.Value;
                }

                yield return xElement;
            }

            // Model parameters whose ids already matched a template node were merged above. Only
            // the others are added here, and those with blank ids are dropped.
            foreach(var element in profileParameters)
            {
                var parameterId = element.Attribute(Id)?.Value;
                if(parameterId != null && !string.IsNullOrWhiteSpace(parameterId))
                    if(!parameterNodes.Any(param => parameterId.Equals(param.Attribute(Id)?.Value)))
                        yield return element;
            }
        }

        public override bool CanExecute(XElement xml)
        {
            var xmlInterpreter = CreateXmlInterpreter(xml);

            return xmlInterpreter.GetCustomTypeValue<TypedElementTypeEnum>("Type").Equals(TypedElementTypeEnum.Profile);
        }

        protected override void InternalParse(Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IXmlInterpreter xmlInterpreter, IServiceObject model)
        {
            if(model is ProfileModel profileSetModel)
            {
                base.InternalParse(xmlInterpreter, profileSetModel);
                parameterModelsParser.Update(null, profileSetModel.Parameters, null, xmlInterpreter.GetNode("TypedElementParameters"));
            }
            else
                throw new System.InvalidOperationException("The Profile set model is null. Can't run the internal parse");
        }
    }
}
