namespace Selsatia.Sollemex.Modules.AlarmSystem.Parser
{
    using System;
    using System.ServiceModel.Syndication;
    using System.Xml;
    using System.Xml.Linq;

    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Model;
    using Selsatia.Sollemex.ConfigurationServiceClient.Model;
    using Selsatia.Sollemex.ConfigurationServiceClient.Parser;
    using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
    using Selsatia.Sollemex.Modules.AlarmSystem.Model;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Types;

    /// <summary>
    /// The parser class for the <see cref="RightModel"/>.
    /// </summary>
    public class RightModelParser : EntityParserBase, IEntityParser
    {
        #region Public consturctors

        /// <summary>
        /// Initializes a new instance of the <see cref="RightModelParser"/> class.
        /// </summary>
        /// <param name="xmlInterpreter">
        /// XML interpreter decorator.
        /// </param>
        /// <param name="templateFetcher">
        /// The template Fetcher.
        /// </param>
        public RightModelParser(XmlInterpreterFallbackDecorator xmlInterpreter, ITemplateFetcher templateFetcher)
            : base(xmlInterpreter, templateFetcher)
        {
        }

        #endregion

        protected override EntityType Category
        {
            get
            {
                return EntityType.Right;
            }
        }

        #region Public methods

        /// <summary>
        /// The create an <see cref="RightModel"/> out of a SyndicationItem.
        /// </summary>
        /// <param name="syndicationItem">
        /// The syndication Item, which contains the <see cref="RightModel"/> in its content.
        /// </param>
        /// <returns>
        /// A new <see cref="RightModel"/> instance.
        /// </returns>
        public override IServiceObject Create(SyndicationItem syndicationItem)
        {
            var model = new RightModel(syndicationItem.CreateIdObject());

            this.Parse(model, syndicationItem);

            return model;
        }

        /// <summary>
        /// The serialize method, which creates a new <see cref="XElement"/> out of all settings in <see cref="RightModel"/>.
        /// </summary>
        /// <param name="model">
        /// The right model which holds all necessary settings.
        /// </param>
        /// <returns>
        /// A <see cref="XElement"/>.
        /// </returns>
        public override XElement Serialize(IServiceObject model)
        {
            // Only a RightModel can be serialized. Any other type of model fails the same way as
            // null does.
            var rightModel = model as RightModel;
            if (rightModel == null)
            {
                throw new ArgumentNullException("model");
            }

            // The base writes the common entity fields into the interpreter first. The three
            // rights are then set on that same document.
            base.Serialize(model);

            // XmlConvert writes the booleans as lowercase "true" or "false", which matches the
            // form InternalParse reads back.
            this.XmlInterpreter.SetNode("Read", XmlConvert.ToString(rightModel.Read));
            this.XmlInterpreter.SetNode("Write", XmlConvert.ToString(rightModel.Write));
            this.XmlInterpreter.SetNode("Configure", XmlConvert.ToString(rightModel.Configure));

            return this.XmlInterpreter.XmlFile;
        }

        /// <summary>
        /// The internal parse method, which parses everything needed for the object.
        /// </summary>
        /// <param name="model">
        /// The model which should be updated.
        /// </param>
        protected override void InternalParse(IServiceObject model)
        {
            // Parsing accepts any IRightModel, while Serialize requires the concrete RightModel.
            var rightModel = model as IRightModel;
            if (rightModel == null)
            {
                throw new InvalidOperationException("The model is not a RuleModel. Can't run the internal parse");
            }

            // Each right is read separately from its own node, so Read, Write and Configure do not
            // depend on one another.
            rightModel.Read = this.XmlInterpreter.GetCustomTypeValue<bool>("Read");
            rightModel.Write = this.XmlInterpreter.GetCustomTypeValue<bool>("Write");
            rightModel.Configure = this.XmlInterpreter.GetCustomTypeValue<bool>("Configure");
        }

        /// <summary>
        /// Updates the properties.
        /// </summary>
        /// <param name="model">The model.</param>
        protected override void UpdateProperties(IServiceObject model)
        {
            base.UpdateProperties(model);

            var rightModel = model as IRightModel;

            if (model != null)
            {
                // Raising change notifications for each right lets bound views pick up values that
                // were reparsed into an existing instance.
                rightModel.NotifyProperty(() => rightModel.Read);
                rightModel.NotifyProperty(() => rightModel.Write);
                rightModel.NotifyProperty(() => rightModel.Configure);
            }
        }
                #endregion
    }
}
