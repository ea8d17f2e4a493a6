/*
 * Answers questions about a REST configuration data model held as an XElement tree. It finds which
 * collection a relative URL addresses, lists a collection's child collections or the root ones,
 * finds a collection by Uid, and follows associations between collections. ParseCollectionNames
 * reduces a URL to an ordered list of UriPart names. FindCollectionElement then walks that list
 * down from the root, going one nesting level per name. CollectionBase.Parse turns the matched
 * elements into collection objects. Associations are parsed once in the constructor and shared by
 * HasAssociations and GetAssociatedEnd.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Selsatia.BaseSystem.ExtensionMethods;

namespace Selsatia.Service.Configuration.DataModel {

public class RestDataModel : IDataModel {

    /// <summary>
    /// These attribute names have no namespace, unlike the collection element names.
    /// EntityCollection.Load reads them too.
    /// </summary>
    public static readonly XName EntityTypeAttributeName = "EntityType";
    public static readonly XName UriPartAttributeName = "UriPart";
    /// <summary>
    /// Built from the root's direct Association children only; associations nested deeper are not
    /// included.
    /// </summary>
    private readonly AssociationList associations;

    public RestDataModel(TextReader textReader) : this(XElement.Load(textReader)) {
        if (textReader == null) {
            throw new ArgumentNullException("textReader");
        }
    }

    public RestDataModel(XElement dataModelDocument) {
        if (dataModelDocument == null) {
            throw new ArgumentNullException("dataModelDocument");
        }
        DataModelXml = dataModelDocument;
        associations = AssociationList.Parse(DataModelXml.Elements(Association.FullQualifiedAssociationElementName));
    }

    public XElement DataModelXml { get; private set; }

    /// <summary>
    /// Throws DataModelException when the URL addresses nothing; returns the element's child
    /// collections in entity, association, file order.
    /// </summary>
    public IEnumerable<ICollection> GetChildCollections(string relativeUrl) {
        XElement collectionElement = GetCollectionElement(relativeUrl);
        if (collectionElement != null) {
            return GetCollections(collectionElement);
        }
        return null;
    }

    public ICollection GetCollection(string relativeUrl) {
        XElement collectionElement = GetCollectionElement(relativeUrl);
        return CollectionBase.Parse(collectionElement);
    }

    /// <summary>
    /// Each Match method resolves the URL, then asks a fresh instance of one collection kind
    /// whether the element name is its own; an unresolved URL gives false rather than an exception.
    /// </summary>
    public bool MatchEntityCollection(string relativeUrl) {
        XElement collectionElement = FindCollectionElement(relativeUrl);
        if (collectionElement != null) {
            var c = new EntityCollection();
            return c.Loadable(collectionElement);
        }
        return false;
    }

    public bool MatchAssociationCollection(string relativeUrl) {
        XElement collectionElement = FindCollectionElement(relativeUrl);
        if (collectionElement != null) {
            var c = new AssociationCollection();
            return c.Loadable(collectionElement);
        }
        return false;
    }

    public bool MatchFileCollection(string relativeUrl) {
        XElement collectionElement = FindCollectionElement(relativeUrl);
        if (collectionElement != null) {
            var c = new FileCollection();
            return c.Loadable(collectionElement);
        }
        return false;
    }

    /// <summary>
    /// True when any end of any association lists this collection's Uid among its CollectionUids.
    /// </summary>
    public bool HasAssociations(ICollection collection) {
        return associations.Any(a => a.Ends.Any(
            e => e.CollectionUids.Any(
                uid => uid == collection.Uid)));
    }

    /// <summary>
    /// Searches descendants at every depth for the first element carrying both UriPart and
    /// EntityType with a matching UriPart.
    /// </summary>
    public string GetEntityTypeByUriPart(string collectionPart) {
        IEnumerable<XElement> descendantWithEntityTypeAttribute = from d in DataModelXml.Descendants()
                                              where d.Attribute(UriPartAttributeName) != null
                                              where d.Attribute(EntityTypeAttributeName) != null
                                              where d.Attribute(UriPartAttributeName).Value == collectionPart
                                              select d;
        // First throws InvalidOperationException when no element matches.
        return descendantWithEntityTypeAttribute.First().Attribute(EntityTypeAttributeName).Value;
    }

    /// <summary>
    /// Looks through descendants at any depth: entity collections first, then association
    /// collections, then file collections, and returns null if none match.
    /// </summary>
    public ICollection GetCollectionByUid(string uid) {
        if (string.IsNullOrEmpty(uid)) {
            throw new ArgumentException("uid null or empty.");
        }
        // SingleOrDefault throws InvalidOperationException if two elements of the same kind share
        // the Uid, and every element of that kind needs a Uid attribute.
        var entityElement = DataModelXml.Descendants(EntityCollection.FullQualifiedEntityCollectionElementName) 
                                            .SingleOrDefault(xe => xe.Attribute(CollectionBase.CollectionAttributeNameUid).Value.Equals(uid));
        if (entityElement != null) {
            return CollectionBase.Parse(entityElement);
        }
        XElement associationElement = DataModelXml.Descendants(AssociationCollection.FullQualifiedAssociationCollectionElementName)
                                                    .SingleOrDefault(xe => xe.Attribute(CollectionBase.CollectionAttributeNameUid).Value.Equals(uid));
        if (associationElement != null) {
            return CollectionBase.Parse(associationElement);
        }
        XElement fileElement = DataModelXml.Descendants(FileCollection.FullQualifiedFileCollectionElementName)
                                            .SingleOrDefault(xe => xe.Attribute(CollectionBase.CollectionAttributeNameUid).Value.Equals(uid));
        if (fileElement != null) {
            return CollectionBase.Parse(fileElement);
        }
        return null;
    }

    public IEnumerable<ICollection> GetRootCollections() {
        return GetCollections(DataModelXml);
    }

    /// <summary>
    /// Requires toCollection to be non-null, but the result comes only from fromCollection's
    /// association.
    /// </summary>
    public Association.End GetAssociatedEnd(AssociationCollection fromCollection, EntityCollection toCollection) {
        if (toCollection == null) {
            throw new ArgumentNullException("toCollection");
        }
	    var oppositeEnd = GetAssociatedEnd(fromCollection);

        return oppositeEnd;
    }

    /// <summary>
    /// Finds the association that fromCollection names, then returns the end opposite the entity
    /// collection that owns fromCollection.
    /// </summary>
    public Association.End GetAssociatedEnd(AssociationCollection fromCollection) {
        if (fromCollection == null) {
            throw new ArgumentNullException("fromCollection");
        }
        Association association = associations.SingleOrDefault(a => a.Uid.Equals(fromCollection.AssociatonUid));
        if (association == null) {
            throw new DataModelException(String.Format("Association Uid {0} is not referencing an existing association element!",
                                                        fromCollection.AssociatonUid));
        }
        // The owning entity is fromCollection's Parent, so fromCollection needs a Parent for this
        // to work.
        string ownEntityUid = fromCollection.Parent.Uid;
        Association.End oppositeEnd = association.GetOppositeEnd(ownEntityUid);
        // An association that does not include the owning entity is treated as a data model error.
        if (oppositeEnd == null) {
            throw new DataModelException(String.Format("Association (Uid={0}) has no end where the parent entity collection (Uid={1}) is part of! Error in data model XML.", 
                                                        association.Uid, 
                                                        ownEntityUid));
        }
	    return oppositeEnd;
    }

    /// <summary>
    /// An empty or all-"$" URL yields no names and resolves to the root element, so it matches.
    /// </summary>
    public bool Match(string relativeUrl) {
        XElement collectionElement = FindCollectionElement(relativeUrl);
        return collectionElement != null;
    }

    /// <summary>
    /// Reads only direct children of parentElement. The list always puts entity collections first,
    /// then association and file collections, each in document order.
    /// </summary>
    private static IList<ICollection> GetCollections(XElement parentElement) {
        IList<ICollection> collections = new List<ICollection>(
            from xe in parentElement.Elements(EntityCollection.FullQualifiedEntityCollectionElementName) 
                select CollectionBase.Parse(xe));
        IList<XElement> assocElements = (from xe in parentElement.Elements(AssociationCollection.FullQualifiedAssociationCollectionElementName) 
                                            select xe).ToList();
        if (assocElements.Any()) {
            assocElements.Select(CollectionBase.Parse).Foreach(collections.Add);
        }
        IList<XElement> fileElements = (from xe in parentElement.Elements(FileCollection.FullQualifiedFileCollectionElementName)
                                        select xe).ToList();
        if (fileElements.Any()) {
            fileElements.Select(CollectionBase.Parse).Foreach(collections.Add);
        }
        return collections;
    }

    /// <summary>
    /// Keeps, from each run of tokens between "$" tokens, only the rightmost non-empty one. For
    /// example, "$root/Customers/$id/Orders?x=1" gives [Customers, Orders]. "Customers/42/Orders"
    /// gives only [Orders], because nothing resets the flag after the first name is taken.
    /// </summary>
    private static IEnumerable<string> ParseCollectionNames(string url) {
        var collectionNames = new List<string>();

        // A query is cut off only when "?" is not the first character.
        int questionMarkIndex = url.IndexOf('?');
        if (questionMarkIndex > 0) {
            url = url.Substring(0, questionMarkIndex);
        }

        // Backslashes count as separators too; empty tokens from leading or doubled slashes are
        // skipped below.
        string[] tokens = url.Replace('\\', '/').Split('/');
        bool isCollectionPart = true;
        int length = tokens.Count();
        // Walks from the last token back to the first, so Insert(0) keeps the names in URL order.
        for (int i = length; i > 0; i--) {
            var token = tokens[i - 1];
            if (token.Length > 0) {
                // A "$" token is never a name itself; it only re-enables taking the next token to
                // its left.
                if (token.StartsWith("$")) {
                    // Basic url must not be regarded
                    isCollectionPart = true;
                } else {
                    if (isCollectionPart) {
                        int qMarkIndex = token.IndexOf('?');
                        if (qMarkIndex > 0) {
                            token = token.Substring(0, qMarkIndex);
                        }
                        collectionNames.Insert(0, token);
                        isCollectionPart = false;
                    }
                }
            }
        }
        return collectionNames;
    }

    /// <summary>
    /// Unlike FindCollectionElement, turns a URL that resolves to nothing into a
    /// DataModelException.
    /// </summary>
    private XElement GetCollectionElement(string relativeUrl) {
        if (relativeUrl == null) {
            throw new ArgumentNullException("relativeUrl");
        }

        XElement collectionElement = FindCollectionElement(relativeUrl);
        if (collectionElement == null) {
            throw new DataModelException(String.Format("Validating url '{0}' failed", relativeUrl));
        }

        return collectionElement;
    }

    /// <summary>
    /// Starts at the root, and for each name picks the first child whose UriPart equals it. Entity
    /// collections are tried first, then association, then file collections. The name comparison is
    /// case-sensitive.
    /// </summary>
    private XElement FindCollectionElement(string url) {
        if (url == null) {
            throw new ArgumentNullException("url");
        }
        IEnumerable<string> collectionNames = ParseCollectionNames(url);
        var element = DataModelXml;
        // Each name descends one level, so [Customers, Orders] must be an Orders collection nested
        // inside the Customers element.
        foreach (string addressedCollectionName in collectionNames) {
            XElement collection = element.Elements(EntityCollection.FullQualifiedEntityCollectionElementName)
                .FirstOrDefault(collxe => collxe.Attribute(UriPartAttributeName).Value.Equals(addressedCollectionName));
            if (collection == null) {
                collection = element.Elements(AssociationCollection.FullQualifiedAssociationCollectionElementName)
                    .FirstOrDefault(collxe => collxe.Attribute(UriPartAttributeName).Value.Equals(addressedCollectionName));
            }
            if (collection == null) {
                collection = element.Elements(FileCollection.FullQualifiedFileCollectionElementName)
                    .FirstOrDefault(collxe => collxe.Attribute(UriPartAttributeName).Value.Equals(addressedCollectionName));
            }
            // One unmatched name ends the walk with null.
            if (collection == null) {
                return null;
            }
            element = collection;
        }
        return element;
    }
}
}
