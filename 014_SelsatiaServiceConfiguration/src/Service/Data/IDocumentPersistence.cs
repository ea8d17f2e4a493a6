/*
 * Adds XML document storage to entity persistence: it fetches a document by URL, inserts or
 * updates one from an XElement and returns an XmlEntity, and lists the child entities of a URL.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Selsatia.BaseSystem.Data;
using Selsatia.BaseSystem.Data.Document;
using Selsatia.BaseSystem.Url;
using Selsatia.Service.Configuration.Xml;

namespace Selsatia.Service.Configuration.Service.Data
{
    public interface IDocumentPersistence : IEntityPersistence
    {
        IDocument GetDocument(RestUri entityUrl);

        XmlEntity Insert(RestUri url, XElement data);

        XmlEntity Update(RestUri url, XElement data);

        IEnumerable<IEntity> GetChildren(RestUri url);
    }
}
