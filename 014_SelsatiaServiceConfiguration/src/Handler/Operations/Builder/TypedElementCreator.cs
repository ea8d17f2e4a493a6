/*
 * Creates a typed element under a parent URI from an XML template string and remembers the id the
 * store assigns to it. The With methods change the name, subtype and type and return the same
 * instance, so they must be called before Create. Create parses the template, sets name, author
 * and subtype, and inserts the result through the persistence layer under the parent URI extended
 * by the type. ID and FullUri are only set after a successful Create.
 */
using Selsatia.BaseSystem.Url;
using Selsatia.Service.Configuration.Service.Data;
using Selsatia.Service.Configuration.Xml;
using Selsatia.Service.Configuration.Xml.Entity;
using System.Linq;
using System.Xml.Linq;

namespace Selsatia.Service.Configuration.Handler.Operations.Builder
{
    public class TypedElementCreator : ITypedElementCreator
    {
        private readonly RestUri parentUri;
        private readonly string templateDictionary;
        private readonly string userName;
        private RestUri elementUriWithoutId;
        private string elementId;
        /// <summary>
        /// Defaults used when the With methods are not called: name Room, subtype Room, type
        /// typedelements.
        /// </summary>
        private string elementName = "Room";
        private string elementSubtype = "Room";
        private string elementType = "typedelements";
        private readonly IDocumentPersistence persistence;

        public TypedElementCreator(RestUri parentUri, IDocumentPersistence persistence, string templateDictionaryItem, string username)
        {
            this.parentUri = parentUri;
            this.persistence = persistence;
            templateDictionary = templateDictionaryItem;
            userName = username;
        }

        public string ID
        {
            get
            {
                return elementId;
            }
        }

        /// <summary>
        /// Returns null until Create has stored an id; after that, with the default type, the URI
        /// is the parent plus typedelements plus "$" and the id.
        /// </summary>
        public RestUri FullUri
        {
            get
            {
                if (!string.IsNullOrEmpty(ID))
                {
                    return elementUriWithoutId.Append("$" + ID);
                }
                return null;
            }
        }

        public ITypedElementCreator WithSubtype(string subtype)
        {
            elementSubtype = subtype;
            return this;
        }

        public ITypedElementCreator WithName(string name)
        {
            elementName = name;
            return this;
        }

        /// <summary>
        /// Not part of ITypedElementCreator, so only callers holding the concrete type can change
        /// the element type.
        /// </summary>
        public ITypedElementCreator WithType(string type)
        {
            elementType = type;
            return this;
        }

        public void Create()
        {
            elementUriWithoutId = parentUri.Append(elementType);
            // The template is parsed again on every Create call, so each call starts from the
            // unchanged template string and inserts a new element.
            XElement onTemplate = XElement.Parse(templateDictionary);

            IDocument document = SelsatiaXmlDocument.Create(onTemplate);
            document.Name = elementName;
            document.Author = userName;

            // Sets the first Subtype descendant in the configuration namespace; First throws
            // InvalidOperationException if the template has none.
            onTemplate.Descendants().First(d => d.Name == Definitions.ConfigurationXmlNamespace + "Subtype").Value = elementSubtype;

            var entity = persistence.Insert(elementUriWithoutId, onTemplate);

            // A second Create call overwrites this id, so ID and FullUri then refer to the most
            // recently inserted element.
            elementId = entity.Id.Value;
        }
    }
}
