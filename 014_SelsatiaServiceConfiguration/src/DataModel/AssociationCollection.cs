namespace Selsatia.Service.Configuration.DataModel
{
  using System;


  using System.Xml.Linq;

  /// <summary>
  /// A collection that contains elements that are associations.
  /// </summary>
  public class AssociationCollection : CollectionBase
  {
    #region Static Fields

    /// <summary>
    /// The full qualified association collection element name.
    /// </summary>
    public static readonly XName FullQualifiedAssociationCollectionElementName;

    /// <summary>
    /// The collection attribute name association uid.
    /// </summary>
    public static readonly XName CollectionAttributeNameAssociationUid;

    #endregion

    #region Constructors and Destructors

    /// <summary>
    /// Initializes static members of the <see cref="AssociationCollection"/> class.
    /// </summary>
    static AssociationCollection()
    {
      FullQualifiedAssociationCollectionElementName = Definitions.ConfigurationXmlNamespace + "AssociationCollection";
      // Not namespaced, because XML attributes have no namespace by default.
      CollectionAttributeNameAssociationUid = "AssociationUid";
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="AssociationCollection"/> class.
    /// </summary>
    public AssociationCollection()
    {
      // nothing to do here
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="AssociationCollection"/> class.
    /// </summary>
    /// <param name="title">
    /// The title.
    /// </param>
    /// <param name="uid">
    /// The uid.
    /// </param>
    /// <param name="associatonUid">
    /// The associaton uid.
    /// </param>
    /// <param name="uriPart">
    /// The uri part.
    /// </param>
    /// <param name="qualifiedName">
    /// The qualified name.
    /// </param>
    /// <param name="element">
    /// The element.
    /// </param>
    public AssociationCollection(string title, string uid, string associatonUid, string uriPart, string qualifiedName, XElement element) 
      : base(title, uid, uriPart, qualifiedName, element)
    {
      // Named AssociatonUid, and Load fills the same property.
      this.AssociatonUid = associatonUid;
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// Gets the associaton uid.
    /// </summary>
    public string AssociatonUid { get; private set; }

    #endregion

    #region Public Methods and Operators

    /// <summary>
    /// The load.
    /// </summary>
    /// <param name="element">
    /// The element.
    /// </param>
    /// <returns>
    /// The <see cref="bool"/>.
    /// </returns>
    /// <exception cref="ArgumentNullException">
    /// if the input element is null
    /// </exception>
    public override bool Load(XElement element)
    {
      if (element == null)
      {
        throw new ArgumentNullException("element");
      }

      // Any other element name returns false and leaves this instance unchanged.
      if (element.Name.Equals(FullQualifiedAssociationCollectionElementName))
      {
        XAttribute qualifiedName = element.Attribute(CollectionAttributeNameQualifiedName);

        // Title, Uid, AssociationUid and UriPart are required; a missing attribute throws
        // NullReferenceException.
        this.Title = element.Attribute(CollectionAttributeNameTitle).Value;
        this.Uid = element.Attribute(CollectionAttributeNameUid).Value;
        this.AssociatonUid = element.Attribute(CollectionAttributeNameAssociationUid).Value;
        this.UriPart = element.Attribute(RestDataModel.UriPartAttributeName).Value;
        // QualifiedName is optional and becomes null when absent.
        this.QualifiedName = qualifiedName != null ? qualifiedName.Value : null;
        this.Element = element;

        return true;
      }

      return false;
    }

    public override bool Loadable(XElement element)
    {
      return element.Name.Equals(FullQualifiedAssociationCollectionElementName);
    }

    #endregion
  }
}
