namespace Selsatia.Sollemex.Models.Serializer
{
    using System;
    using System.Linq;
    using System.Xml.Linq;

    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.ConfigurationServiceClient;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Infrastructure;
    using Selsatia.Sollemex.Universal.Model;

    /// <summary>
    /// The serializable export template. Generates all required Data to serialize.
    /// </summary>
    public class SerializableExportTemplate : ISerializableExportTemplate
    {
        /// <summary>
        /// New ID used to save the item to the new project
        /// </summary>
        private readonly string entityId;

        /// <summary>
        /// Project the item as exported from
        /// </summary>
        private readonly ICurrentProjectProvider currentProject;

        /// <summary>
        /// relative URI of the final item
        /// </summary>
        private readonly string uriPart;

        /// <summary>
        /// broken down base URI of the project
        /// </summary>
        private readonly RestUri projectPartUri;

        /// <summary>
        /// The template item as read from the database
        /// </summary>
        private readonly global::Sollemex.LegacyModule.Contracts.ISerializableTemplate templateItem;

        /// <summary>
        /// Path to save entity to.
        /// </summary>
        private Uri entityUrl;

        /// <summary>
        /// Initializes a new instance of the <see cref="SerializableExportTemplate"/> class.
        /// </summary>
        ///  <param name="templateItem">
        /// The template item.
        /// </param>
        ///  <param name="currentProject">
        /// The current project provider.
        /// </param>
        /// <param name="uriPart">
        /// The URI Part containing name information
        /// </param>
        public SerializableExportTemplate(global::Sollemex.LegacyModule.Contracts.ISerializableTemplate templateItem, ICurrentProjectProvider currentProject, string uriPart)
        {
            this.uriPart = uriPart;

            this.templateItem = templateItem;

            this.currentProject = currentProject;

            // The project part's base is trimmed away so the entity URL built from it stays
            // relative.
            projectPartUri = RestUri.FromUri(this.currentProject.GetDefaultProjectPart().Id.Uri).TrimBase();

            // Every instance gets a fresh GUID, so the same template exported twice ends up as two
            // distinct entities in the target project.
            this.entityId = Guid.NewGuid().ToString();

            // Reading EntityUrl here builds and caches the URL, so it needs uriPart,
            // projectPartUri and entityId to be assigned first; any reordering would produce a
            // broken URL.
            this.Id = new IdObject(this.EntityUrl, this.entityId);

        }

        #region Properties

        /// <summary>
        /// Gets the relative URL the entity is saved to.
        /// </summary>
        public Uri EntityUrl
        {
            get
            {
                // The URL is built once and then reused, so Id, selfurl and every later read all
                // share the same value.
                if (this.entityUrl == null)
                {
                    // create target URL from basic information
                    this.entityUrl = new Uri(projectPartUri.Append(uriPart.ToLowerInvariant())
                                                          .AppendId(entityId).ToString(), UriKind.Relative);
                }

                return this.entityUrl;
            }
        }

        /// <summary>
        /// Gets the entity id.
        /// </summary>
        public string EntityId
        {
            get
            {
                return this.entityId;
            }
        }

        /// <summary>
        /// Gets the id object.
        /// </summary>
        public IIdObject Id { get; private set; }
        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Gets the template from the serialized template item
        /// </summary>
        /// <typeparam name="T">The template item type defined as interface
        /// </typeparam>
        /// <returns>
        /// The template item as <typeparamref name="T"/>, or null if it is not of that type.
        /// </returns>
        public T GetTemplate<T>() where T : class
        {
            return this.templateItem as T;
        }

        /// <summary>
        /// The serialize.
        /// </summary>
        /// <returns>
        /// A serialized XML file to finally serialize the item.
        /// </returns>
        public XElement Serialize()
        {
            // The legacy template produces the atom XML, which is then stamped with the new
            // identity.
            XElement atomXml = this.templateItem.Serialize();

            // differentiate entity from association serialization.
            return this.templateItem is global::Sollemex.LegacyModule.Contracts.IAssociationTemplate
                       ? this.InsertAssociationIdToXmlContent(atomXml)
                       : this.InsertEntityIdToXmlContent(atomXml);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Inserts the association id to XML content.
        /// </summary>
        /// <param name="atomXml">
        /// The atom XML.
        /// </param>
        /// <returns>
        /// The <see cref="XElement"/> with the inserted ID information.
        /// </returns>
        private XElement InsertAssociationIdToXmlContent(XElement atomXml)
        {
            // Both attributes carry the same URL and id as Id, so the reference and the serialized
            // XML agree.
            atomXml.Add(new XAttribute("selfurl", this.EntityUrl));
            atomXml.Add(new XAttribute("uid", this.EntityId));
            return atomXml;
        }

        /// <summary>
        /// Inserts the entity id to XML content.
        /// </summary>
        /// <param name="atomXml">
        /// The atom XML.
        /// </param>
        /// <returns>
        /// The <see cref="XElement"/> with the inserted ID information.
        /// </returns>
        private XElement InsertEntityIdToXmlContent(XElement atomXml)
        {
            // get content and set ID
            XElement content = atomXml.Descendants().FirstOrDefault(d => d.Name == XmlNamespace.Atom + "content");

            content.Descendants(XmlNamespace.Configuration + "EntityId").First().Value = this.EntityId;

            // The wrapper is dropped, and only the first descendant of content, the entity
            // payload, is returned.
            return content.Descendants().First();
        }
        #endregion
    }
}
