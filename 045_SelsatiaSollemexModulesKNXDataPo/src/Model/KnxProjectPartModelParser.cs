using System.Linq.Expressions;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.NotTranslatedResources;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Model
{
    /// <summary>
    /// Specialized KnxProjectPartModel parser.
    /// </summary>
    public class KnxProjectPartModelParser : ProjectPartModelParser
    {
        /// <summary>
        /// How to creator KnxProjectPartModel parser.
        /// </summary>
        /// <param name="xmlInterpreter">xml interpreter.</param>
        /// <param name="xgenFetcher">xgen fetcher.</param>
        /// <exception cref="System.ArgumentNullException">System.ArgumentNullException</exception>
        public KnxProjectPartModelParser(IXmlInterpreter xmlInterpreter, ITemplateFetcher xgenFetcher)
            : base(xmlInterpreter, xgenFetcher)
        {
        }

        /// <summary>
        /// How to check can execute model parser.
        /// </summary>
        /// <param name="content">Target Content.</param>
        /// <returns>True if can execute, otherwise false.</returns>
        public override bool CanExecute(XElement content)
        {
            // Points the interpreter at the checked content, so later reads and writes act on this
            // document until another one is set.
            XmlInterpreter.XmlFile = content;
            return XmlInterpreter.GetCustomTypeValue<SystemTypeEnum>("SystemType") ==
                   SystemTypeEnum.Knx;
        }

        /// <summary>
        /// How to create KnxProjectPartModel.
        /// </summary>
        /// <returns>Returns KnxProjectPartModel.</returns>
        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            var model = new KnxProjectPartModel(syndicationItem.Id);
            Parse(model, syndicationItem);
            return model;
        }

        /// <summary>
        /// How to serialize KnxProjectPartModel to Xml.
        /// </summary>
        /// <param name="model">KnxProjectPartModel</param>
        /// <returns>Xml.</returns>
        public override XNode Serialize(IServiceObject model)
        {
            // The base result is not used; the returned XML is the interpreter's current file with
            // the style node written after the base step.
            base.Serialize(model);
            // Throws InvalidCastException if the model does not implement IKnxProjectPartModel.
            var knxProjectPartModel = (IKnxProjectPartModel)model;
            XmlInterpreter.SetCustomTypeNode("GroupAddressStyle", knxProjectPartModel.GroupAddressStyle);
            return XmlInterpreter.XmlFile;
        }

        /// <summary>
        /// How to get xml template.
        /// </summary>
        /// <returns>Xml.</returns>
        public override XElement GetXmlTemplate()
        {
            // Parses a new element on every call, so callers can change the result without
            // affecting each other.
            return XElement.Parse(SpecializedXmlTemplates.KnxProjectPartTemplate);
        }

        /// <summary>
        /// How to parse Xml to create model.
        /// Can be overwritten in specialized parser.
        /// </summary>
        /// <param name="model">KnxProjectPartModel.</param>
        protected override void InternalParse(IServiceObject model)
        {
            var knxProjectPartModel = (IKnxProjectPartModel)model;
            base.InternalParse(knxProjectPartModel);
            knxProjectPartModel.GroupAddressStyle = XmlInterpreter.GetCustomTypeValue<GroupAddressStyleEnum>("GroupAddressStyle");

        }

        /// <summary>
        /// How to update model properties.
        /// </summary>
        /// <param name="model">KnxProjectPartModel</param>
        protected override void UpdateProperties(IServiceObject model)
        {
            base.UpdateProperties(model);
            // Casts to the concrete class rather than the interface, so any other
            // IKnxProjectPartModel implementation throws here.
            var knxProjectPartModel = (KnxProjectPartModel)model;
            // Raises the change notification for the style after the base properties, so the user
            // interface picks up the new value.
            knxProjectPartModel.NotifyProperty(() => knxProjectPartModel.GroupAddressStyle);
        }
    }
}
