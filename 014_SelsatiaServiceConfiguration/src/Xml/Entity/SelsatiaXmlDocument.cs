/*
 * Wraps an element in the configuration namespace and exposes its common entity fields, which are
 * id, name, creation and modification times and author. These properties read and write the child
 * elements directly, so changes land in Root and appear in Serialize. The constructor rejects a
 * root that lacks any of the five required children, which lets the accessors dereference them
 * without null checks. Removing such an element from Root later makes the accessors throw
 * NullReferenceException. The Create overloads take an XElement, an XDocument or an XmlReader, and
 * all of them end in the same constructor.
 */
using System;
using System.Xml;
using System.Xml.Linq;

namespace Selsatia.Service.Configuration.Xml.Entity
{
    /// <summary>
    /// Class SelsatiaXmlDocument.
    /// </summary>
    public class SelsatiaXmlDocument : IXmlDocument
    {
        /// <summary>
        /// TargetNamespace description
        /// </summary>
        protected readonly XNamespace TargetNamespace = Definitions.ConfigurationXmlNamespace;

        /// <summary>
        /// Every subclass and parser passes through this check, so each document type shares the
        /// five required children.
        /// </summary>
        internal SelsatiaXmlDocument(XElement root)
        {
            if (root == null)
            {
                throw new ArgumentNullException(nameof(root));
            }

            Root = root;

            // The checks run in this order, so the exception names the first missing element. A
            // root holding only EntityName and Created fails on EntityId.
            IsElementNull("EntityId");
            IsElementNull("EntityName");
            IsElementNull("Created");
            IsElementNull("LastModified");
            IsElementNull("Author");
        }

        /// <summary>
        /// Gets the Root
        /// </summary>
        /// <value>The value of the Root</value>
        public XElement Root { get; private set; }

        /// <summary>
        /// Gets or sets the Id
        /// </summary>
        /// <value>The value of the Id</value>
        public string Id
        {
            get
            {
                var id = Root.Element(TargetNamespace + "EntityId");
                return id.Value;
            }

            set
            {
                // Setters reject null, because the element would otherwise be emptied or SetValue
                // would throw.
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }

                var id = Root.Element(TargetNamespace + "EntityId");
                id.Value = value;
            }
        }

        /// <summary>
        /// Gets or sets the Name
        /// </summary>
        /// <value>The value of the Name</value>
        public string Name
        {
            get
            {
                var name = Root.Element(TargetNamespace + "EntityName");
                return name.Value;
            }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }

                var entityName = Root.Element(TargetNamespace + "EntityName");
                entityName.Value = value;
            }
        }

        /// <summary>
        /// Gets or sets the Created
        /// </summary>
        /// <value>The value of the Created</value>
        public DateTime Created
        {
            get
            {
                var created = Root.Element(TargetNamespace + "Created");
                // DateTime.Parse uses the current culture and turns a value with an offset into
                // local time, and ToUniversalTime then makes it UTC. For example, 10:00:00+02:00
                // comes back as 08:00 UTC. A value without an offset is taken as local time.
                return DateTime.Parse(created.Value).ToUniversalTime();
            }

            set
            {
                var created = Root.Element(TargetNamespace + "Created");
                // In Utc mode a Local time is converted to UTC before it is written, and the text
                // carries a trailing Z, which the getter reads back as UTC.
                created.Value = XmlConvert.ToString(value, XmlDateTimeSerializationMode.Utc);
            }
        }

        /// <summary>
        /// Gets or sets the LastModified
        /// </summary>
        /// <value>The value of the LastModified</value>
        public DateTime LastModified
        {
            get
            {
                var lastModified = Root.Element(TargetNamespace + "LastModified");
                return DateTime.Parse(lastModified.Value).ToUniversalTime();
            }

            set
            {
                var lastModified = Root.Element(TargetNamespace + "LastModified");
                lastModified.Value = XmlConvert.ToString(value, XmlDateTimeSerializationMode.Utc);
            }
        }

        /// <summary>
        /// Gets or sets the Author
        /// </summary>
        /// <value>The value of the Author</value>
        public string Author
        {
            get
            {
                var author = Root.Element(TargetNamespace + "Author");
                return author.Value;
            }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }

                var author = Root.Element(TargetNamespace + "Author");
                author.Value = value;
            }
        }

        /// <summary>
        /// Create description
        /// </summary>
        /// <param name="root">root description</param>
        /// <returns>Create description</returns>
        public static SelsatiaXmlDocument Create(XElement root)
        {
            if (root == null)
            {
                throw new ArgumentNullException($"Root is null.");
            }

            if (root.Name == null)
            {
                throw new XmlDocumentModelException(
                    $"The document root name is null.");
            }

            return new SelsatiaXmlDocument(root);
        }

        /// <summary>
        /// Create description
        /// </summary>
        /// <param name="root">root description</param>
        /// <returns>Create description</returns>
        public static SelsatiaXmlDocument Create(XDocument root)
        {
            // A null document throws XmlDocumentModelException. A document without a root element
            // passes null on, and the constructor then throws ArgumentNullException.
            if (root == null)
            {
                throw new XmlDocumentModelException(
                    $"Root is null.");
            }

            return new SelsatiaXmlDocument(root.Root);
        }

        /// <summary>
        /// Create description
        /// </summary>
        /// <param name="reader">reader description</param>
        /// <returns>Create description</returns>
        public static SelsatiaXmlDocument Create(XmlReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException(nameof(reader));
            }

            // XElement.Load reads the element at the reader's current position and throws
            // XmlException on malformed input.
            return Create(XElement.Load(reader));
        }

        /// <summary>
        /// Serialize description
        /// </summary>
        /// <returns>Serialize description</returns>
        public string Serialize()
        {
            // XElement.ToString writes indented XML, including the namespace declarations held on
            // Root.
            return this.Root.ToString();
        }

        private void IsElementNull(string localName)
        {
            // The message contains the expanded name, such as {namespace}EntityId, so a missing
            // element with the right local name in another namespace can be told apart.
            if (Root.Element(TargetNamespace + localName) == null)
            {
                throw new XmlDocumentModelException(
                    $"There is no XElement '{TargetNamespace + localName}' in the Document.");
            }
        }
    }
}
