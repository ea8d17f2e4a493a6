/*
 * Describes one entity collection node of the configuration XML. An instance is built either from
 * its parts or empty and then filled by Load from an EntityCollection element in the configuration
 * namespace. Loadable checks only the element name, so callers can probe an element before calling
 * Load. RestDataModel creates a throwaway instance just for that probe.
 */
using System;
using System.Xml.Linq;

namespace Selsatia.Service.Configuration.DataModel {

public class EntityCollection : ModifiableCollection, IEntityCollection {

    /// <summary>
    /// Leaves every property unset until Load succeeds; used for Load and for Loadable probes.
    /// </summary>
    public EntityCollection() {
    }

    public EntityCollection(string title, string uid, string uriPart, string qualifiedName, 
			MultiplicityValue multiplicity, Access access,
			string entityType, XElement element) : base(title, uid, uriPart, qualifiedName, element, multiplicity, access) {
	    this.EntityType = entityType;
    }

    public string EntityType { get; private set; }

    public override bool Load(XElement element) {
        if (element == null) {
            throw new ArgumentNullException("collectionElement");
        }
        // Any other element name returns false and leaves all properties untouched.
        if ((element.Name.Equals(FullQualifiedEntityCollectionElementName))) {
            var qualNameAttr = element.Attribute(CollectionAttributeNameQualifiedName);
            var entityTypeAttr = element.Attribute(RestDataModel.EntityTypeAttributeName);
            var multiplicityAttr = element.Attribute("Multiplicity");
            // Title, Uid, UriPart and Access are required, because their Value is read directly.
            // QualifiedName, EntityType and Multiplicity are optional.
            Title = element.Attribute(CollectionAttributeNameTitle).Value;
            Uid = element.Attribute(CollectionAttributeNameUid).Value;
            UriPart = element.Attribute(RestDataModel.UriPartAttributeName).Value;
            QualifiedName = qualNameAttr != null ? qualNameAttr.Value : null;
            // With no Multiplicity attribute, the default MultiplicityValue counts as unbounded.
            Multiplicity = multiplicityAttr != null ? new MultiplicityValue(multiplicityAttr.Value) : new MultiplicityValue();
            // Enum.Parse accepts a member name or a numeric string and throws ArgumentException
            // for anything else.
            Access = (Access) Enum.Parse(typeof (Access), element.Attribute("Access").Value);
            EntityType = entityTypeAttr != null ? entityTypeAttr.Value : null;
            Element = element;
            return true;
        }
	    return false;
    }

    public override bool Loadable(XElement element) {
        return element.Name.Equals(FullQualifiedEntityCollectionElementName);
    }

    public static readonly XName FullQualifiedEntityCollectionElementName = Definitions.ConfigurationXmlNamespace + "EntityCollection";
}
}
