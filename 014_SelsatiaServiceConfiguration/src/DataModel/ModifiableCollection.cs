namespace Selsatia.Service.Configuration.DataModel
{
  using System.Xml.Linq;

  /// <summary>
  /// A collection that has modification values like 
  /// multiplicity and Access controll.
  /// </summary>
  public abstract class ModifiableCollection : CollectionBase
  {
    #region Constructors and Destructors

    /// <summary>
    /// Initializes a new instance of the <see cref="ModifiableCollection"/> class.
    /// </summary>
    public ModifiableCollection()
    {
      // nothing to do here
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ModifiableCollection"/> class.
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
    /// <param name="element">
    /// The element.
    /// </param>
    /// <param name="multiplicityValue">
    /// The multiplicity value.
    /// </param>
    /// <param name="access">
    /// The access.
    /// </param>
    protected ModifiableCollection(string title, string uid, string uriPart, string qualifiedName, XElement element, MultiplicityValue multiplicityValue, Access access)
      : base(title, uid, uriPart, qualifiedName, element)
    {
      // Multiplicity and access are set only here or by a subclass's Load.
      this.Multiplicity = multiplicityValue;
      this.Access = access;
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// Gets the multiplicity for this collection
    /// </summary>
    public MultiplicityValue Multiplicity { get; protected set; }

    /// <summary>
    /// Gets the access for this collection.
    /// </summary>
    public Access Access { get; protected set; }

    #endregion
  }
}
