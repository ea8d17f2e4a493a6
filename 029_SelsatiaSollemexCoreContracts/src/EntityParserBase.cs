/*
 * Base for entity parsers that turn service objects into XML and back. Serializing fetches the XML
 * template for the parser's Category and wraps it in an interpreter built by the injected factory.
 * It then fills EntityId, plus EntityName and LogicalName when the model supports them, and
 * subclasses add their own nodes to the interpreter that BeginSerialize returns. Parsing runs the
 * subclass's InternalParse through ParserBase, then reads the shared entity fields such as
 * Created, LastModified, Author and EntityName. SerializeToAtom also wraps the serialized content
 * in an Atom syndication entry whose category comes from the root element name.
 */
using System;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Model;
using Selsatia.Sollemex.ConfigurationServiceClient.Parser;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Contracts
{
    public abstract class EntityParserBase : ParserBase, IEntityParser
    {
        /// <summary>
        /// Turns an XElement into the interpreter used for both reading and writing;
        /// CreateXmlInterpreter only forwards to it.
        /// </summary>
        private readonly Func<XElement, IXmlInterpreter> xmlInterpreterCreator;
        public abstract EntityType Category { get; }

        protected ITemplateFetcher TemplateFetcher
        {
            get;
        }

        /// <summary>
        /// templateFetcher may be left null, but GetXmlTemplate dereferences it, and so do
        /// Serialize and BeginSerialize through it.
        /// </summary>
        protected EntityParserBase(Func<XElement, IXmlInterpreter> xmlInterpreterCreator, 
            ITemplateFetcher templateFetcher = null)
        {
            TemplateFetcher = templateFetcher;
            this.xmlInterpreterCreator = xmlInterpreterCreator;
        }

        public virtual XNode Serialize(IServiceObject model)
        {
            return BeginSerialize(model).XmlFile;
        }

        public override XElement GetXmlTemplate()
        {
            return TemplateFetcher.GetTemplate(Category);
        }

        public XElement SerializeToAtom(IServiceObject model)
        {
            var content = Serialize(model) as XElement;
            // The root element's local name is parsed as an EntityType member, and a name that is
            // not a member makes the converter throw. Serialize has to return an XElement for this
            // to work.
            return new XDocument(AtomEntryBuilder.Build(content, (EntityType) EntityTypeConverter.ConvertFrom(content.Name.LocalName))).Root;
        }

        internal static class AtomEntryBuilder
        {
            public static XElement Build(XElement content, EntityType entityType)
            {
                // DateTime.MinValue converted to UTC gives an offset of zero, and this same fixed
                // value is used for both the publish and last-updated times.
                var timeOffset = new DateTimeOffset(DateTime.MinValue.ToUniversalTime());
                var syndicationItem = new System.ServiceModel.Syndication.SyndicationItem();
                syndicationItem.SetContent(content);
                syndicationItem.PublishDate = timeOffset;
                syndicationItem.LastUpdatedTime = timeOffset;
                syndicationItem.SetCategory(entityType);

                return syndicationItem.AsXml();
            }
        }

        public IXmlInterpreter BeginSerialize(IServiceObject model)
        {
            var interpreter = CreateXmlInterpreter(GetXmlTemplate());

            // model.Id must be set, because its inner Id always becomes the EntityId node.
            interpreter.SetNode("EntityId", model.Id.Id);

            var entityModel = model as IEntityModel;
            if (entityModel != null)
            {
                interpreter.SetNode("EntityName", entityModel.EntityName);
            }

            var nonNullObject = model as IGdsObject;
            if (nonNullObject != null)
            {
                interpreter.SetNode("LogicalName", nonNullObject.LogicalName);
            }

            return interpreter;
        }

        /// <summary>
        /// Enum converter that SerializeToAtom uses to parse a root element name into an
        /// EntityType.
        /// </summary>
        private static readonly System.ComponentModel.TypeConverter EntityTypeConverter =
            System.ComponentModel.TypeDescriptor.GetConverter(typeof(EntityType));

        protected override IXmlInterpreter CreateXmlInterpreter(XElement element)
        {
            return xmlInterpreterCreator(element);
        }

        /// <summary>
        /// Sealed, so subclasses hook in through InternalParse. The base call runs InternalParse
        /// and copies the Etag before the shared fields below are read, so these values overwrite
        /// whatever InternalParse wrote to the same properties.
        /// </summary>
        protected sealed override IXmlInterpreter Parse(IServiceObject serviceObject, SimpleSyndicationItem syndicationItem)
        {
            var xmlInterpreter = base.Parse(serviceObject, syndicationItem);
            var entityModel = serviceObject as EntityModelBase;
            if (entityModel != null)
            {
                entityModel.Created = xmlInterpreter.GetCustomTypeValue<DateTime>("Created");
                entityModel.LastModified = xmlInterpreter.GetCustomTypeValue<DateTime>("LastModified");

                // An Author already set on the model is kept; only an empty or null one is taken
                // from the XML.
                if (string.IsNullOrEmpty(entityModel.Author))
                {
                    entityModel.Author = xmlInterpreter.GetNodeValue("Author");
                }

                entityModel.EntityName = xmlInterpreter.GetNodeValue("EntityName");
            }

            var nonNullObject = serviceObject as IGdsObject;
            if (nonNullObject != null)
            {
                nonNullObject.LogicalName = xmlInterpreter.GetNodeValue("LogicalName");
            }

            return xmlInterpreter;
        }

        protected override void UpdateProperties(IServiceObject serviceObj)
        {
            var entityModel = serviceObj as EntityModelBase;
            if(entityModel != null)
            {
                var nonNullObject = serviceObj as IGdsObject;
                if (nonNullObject != null)
                {
                    // Only LogicalName is notified, and only for objects that are both
                    // EntityModelBase and IGdsObject; subclasses add their own notifications after
                    // calling this.
                    entityModel.NotifyProperty(() => nonNullObject.LogicalName);
                }
            }
        }
    }
}
