namespace Selsatia.Service.Configuration.DataModel
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Xml.Linq;

  using Selsatia.BaseSystem.Data;

  /// <summary>
  /// The file collection.
  /// </summary>
  public class FileCollection : ModifiableCollection
  {
    #region Static Fields

    /// <summary>
    /// The full qualified file collection element name.
    /// </summary>
    public static readonly XName FullQualifiedFileCollectionElementName;

    #endregion

    #region Constructors and Destructors

    /// <summary>
    /// Initializes static members of the <see cref="FileCollection" /> class.
    /// </summary>
    static FileCollection()
    {
      FullQualifiedFileCollectionElementName = Definitions.ConfigurationXmlNamespace + "FileCollection";
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="FileCollection"/> class.
    /// </summary>
    public FileCollection()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="FileCollection"/> class.
    /// </summary>
    /// <param name="title">
    /// The title.
    /// </param>
    /// <param name="uid">
    /// The uid.
    /// </param>
    /// <param name="uriPart">
    /// The uri part.
    /// </param>
    /// <param name="qualifiedName">
    /// The qualified name.
    /// </param>
    /// <param name="multiplicity">
    /// The multiplicity.
    /// </param>
    /// <param name="access">
    /// The access.
    /// </param>
    /// <param name="element">
    /// The element.
    /// </param>
    /// <param name="acceptType">
    /// The accept Type.
    /// </param>
    public FileCollection(string title, string uid, string uriPart, string qualifiedName, MultiplicityValue multiplicity, Access access, XElement element, IEnumerable<ContentType> acceptType)
      : base(title, uid, uriPart, qualifiedName, element, multiplicity, access)
    {
      this.AcceptType = acceptType;
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// Gets or sets the accept type.
    /// </summary>
    public IEnumerable<ContentType> AcceptType { get; set; }

    #endregion

    #region Public Methods and Operators

    /// <summary>
    /// The load.
    /// </summary>
    /// <param name="collectionElement">
    /// The element.
    /// </param>
    /// <returns>
    /// The <see cref="bool"/>.
    /// </returns>
    /// <exception cref="ArgumentNullException">
    /// if the input element is null
    /// </exception>
    public override bool Load(XElement collectionElement)
    {
      if (collectionElement == null)
      {
        throw new ArgumentNullException("collectionElement");
      }

      // Any other element name returns false and leaves this instance unchanged.
      if (collectionElement.Name.Equals(FullQualifiedFileCollectionElementName))
      {
        IEnumerable<ContentType> acceptTypes = null;
        // Accept elements are optional; with none, AcceptType stays null rather than empty.
        List<XElement> acceptTypesElements = collectionElement.Elements(TargetNamespace + "Accept").ToList();
        if (acceptTypesElements.Any())
        {
          // Lazy, so content types are created each time AcceptType is enumerated.
          acceptTypes = acceptTypesElements.Select(e => new ContentType(e.Value));
        }
        
        XAttribute qualifiedName = collectionElement.Attribute(CollectionAttributeNameQualifiedName);
        XAttribute multiplicity = collectionElement.Attribute("Multiplicity");

        // Title, Uid, UriPart and Access are required; a missing attribute throws
        // NullReferenceException.
        this.Title = collectionElement.Attribute(CollectionAttributeNameTitle).Value;
        this.Uid = collectionElement.Attribute(CollectionAttributeNameUid).Value;
        this.UriPart = collectionElement.Attribute(RestDataModel.UriPartAttributeName).Value;
        this.QualifiedName = qualifiedName != null ? qualifiedName.Value : null;

        // A missing Multiplicity falls back to the default MultiplicityValue.
        this.Multiplicity = multiplicity != null ? new MultiplicityValue(multiplicity.Value) : new MultiplicityValue();

        // Access must match an enum member name exactly, with case respected; other text throws
        // ArgumentException.
        this.Access =
          (Access)Enum.Parse(typeof(Access), collectionElement.Attribute("Access").Value);

        this.Element = collectionElement;
        this.AcceptType = acceptTypes;

        return true;
      }
        
      return false;
    }

    /// <summary>
    /// Checks only the element name, not the required attributes.
    /// </summary>
    public override bool Loadable(XElement element)
    {
      return element.Name.Equals(FullQualifiedFileCollectionElementName);
    }

    #endregion
  }
}
