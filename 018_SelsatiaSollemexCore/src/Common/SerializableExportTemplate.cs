/*
 * Wraps a serializable template for export and gives it a new GUID-based identity inside the
 * current project's KNX project part. The constructor fixes the id and the relative entity URL.
 * Serialize then stamps that identity into the template's XML: as attributes for association
 * templates, or in the EntityId element of the Atom content for entity templates.
 */
namespace Selsatia.Sollemex.Core.Common
{
    using System;
    using System.Linq;
    using System.Xml.Linq;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
    using Selsatia.Sollemex.Universal.Infrastructure;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Model;

    public class SerializableExportTemplate : ISerializableExportTemplate
    {
        private readonly ISerializableTemplate templateItem;

        private readonly ICurrentProjectProvider currentProject;

        private readonly RestUri projectPartUri;

        private readonly string entityId;

        private readonly string uriPart;
        
        private Uri entityUrl;

        public SerializableExportTemplate(ISerializableTemplate templateItem, ICurrentProjectProvider currentProject, string uriPart)
        {
            this.uriPart = uriPart;

            this.templateItem = templateItem;
            this.currentProject = currentProject;
            // The URL prefix is read from the current project's KNX project part once, at
            // construction. Later project changes do not affect this instance.
            this.projectPartUri = RestUri.FromUri(this.currentProject.GetProjectPart<IKnxProjectPartModel>().Id.Uri).TrimBase();
            this.entityId = Guid.NewGuid().ToString();

            // Reading EntityUrl here builds the URL during construction. After that, the lazy
            // getter only returns the cached value.
            this.Id = new IdObject(this.EntityUrl, this.entityId);
        }

        public Uri EntityUrl
        {
            get
            {
                if (this.entityUrl == null)
                {
                    // Combines the project part path, the lower-cased uriPart (for example "Zone"
                    // becomes "zone") and the GUID into a relative URI.
                    this.entityUrl = new Uri(
                        this.projectPartUri.Append(this.uriPart.ToLowerInvariant()).AppendId(this.entityId).ToString(),
                        UriKind.Relative);
                }

                return this.entityUrl;
            }
        }

        public string EntityId
        {
            get
            {
                return this.entityId;
            }
        }

        public IIdObject Id { get; set; }

        public T GetTemplate<T>()
            where T : class
        {
            return this.templateItem as T;
        }

        public XElement Serialize()
        {
            var atomXml = this.templateItem.Serialize();
            XElement tmp;
            if (this.templateItem is IAssociationTemplate)
            {
                tmp = this.InsertAssociationIdToXmlContent(atomXml);
            }
            else
            {
                tmp = this.InsertEntityIdToXmlContent(atomXml);
            }

            return tmp;
        }

        private XElement InsertAssociationIdToXmlContent(XElement atomXml)
        {
            // Association XML keeps its root element and receives the URL and the GUID as the
            // selfurl and uid attributes.
            atomXml.Add(new XAttribute("selfurl", this.EntityUrl));
            atomXml.Add(new XAttribute("uid", this.EntityId));
            return atomXml;
        }

        private XElement InsertEntityIdToXmlContent(XElement atomXml)
        {
            // For entities, the EntityId descendant is set first. Only the first element inside
            // the Atom content is returned, so the Atom envelope is left out of the result.
            var contentElement = atomXml.Descendants().FirstOrDefault(d => d.Name == XmlNamespace.Atom + "content");

            contentElement.Descendants(XmlNamespace.Configuration + "EntityId").First().Value = this.EntityId;

            return contentElement.Descendants().First();
        }
    }
}
