/*
 * Contract over the data model XML. It exposes the qualified-name attribute, child collections at
 * a URI, an entity type's URI part, child collection URLs minus excluded names, and a URI match.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Model
{
    public interface IDataModel
    {
        XName QualifiedNameAttributeName { get; }
        XElement DataModelXml { get; }

        XElement ChildrenCollectionsAt(Uri uri);

        string GetUriPartOfEntityType(EntityType entityType);

        IEnumerable<Uri> GetChildrenCollectionUrls(Uri parentUri, IEnumerable<QualifiedName> excluding);

        bool Match(string entityUri);
    }
}
