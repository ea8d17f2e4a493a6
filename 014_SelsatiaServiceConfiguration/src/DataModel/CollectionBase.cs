namespace Selsatia.Service.Configuration.DataModel
{
  using System;
  using System.Collections.Generic;

  using System.Linq;

  using System.Xml.Linq;

  /// <summary>
  /// The base collection where most properties are implemented.
  /// </summary>
  public abstract class CollectionBase : ICollection
  {
    /// <summary>
    /// The collection attribute name uid.
    /// </summary>
    public static readonly XName CollectionAttributeNameUid = "Uid";

    /// <summary>
    /// The collection attribute name title.
    /// </summary>
    public static readonly XName CollectionAttributeNameTitle = "Title";

    /// <summary>
    /// The collection attribute name qualified name.
    /// </summary>
    public static readonly XName CollectionAttributeNameQualifiedName = "QualifiedName";

    #region Constructors and Destructors

    /// <summary>
    /// Initializes static members of the <see cref="CollectionBase"/> class.
    /// </summary>
    static CollectionBase()
    {
      TargetNamespace = Definitions.ConfigurationXmlNamespace;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="CollectionBase"/> class.
    /// </summary>
    protected CollectionBase()
    {
      // nothing to do here
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="CollectionBase"/> class.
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
    /// <exception cref="ArgumentNullException">
    /// If the element is null
    /// </exception>
    protected CollectionBase(string title, string uid, string uriPart, string qualifiedName, XElement element)
    {
      // Only the element is required; the other values may be null.
      if (element == null)
      {
        throw new ArgumentNullException("element");
      }

      this.Title = title;
      this.Uid = uid;
      this.UriPart = uriPart;
      this.QualifiedName = qualifiedName;
      this.Element = element;
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// Gets the target namespace.
    /// </summary>
    public static XNamespace TargetNamespace { get; private set; }

    /// <summary>
    /// Gets or sets the title.
    /// </summary>
    public string Title { get; set; }

    /// <summary>
    /// Gets or sets the uid.
    /// </summary>
    public string Uid { get; set; }

    /// <summary>
    /// Gets or sets the uri part.
    /// </summary>
    public string UriPart { get; set; }

    /// <summary>
    /// Gets or sets the qualified name.
    /// </summary>
    public string QualifiedName { get; set; }

    /// <summary>
    /// Gets or sets the element.
    /// </summary>
    public XElement Element { get; set; }

    /// <summary>
    /// Gets the parent.
    /// </summary>
    public ICollection Parent
    {
      get
      {
        // Builds a new collection object from the parent element on every call, so results are
        // never the same instances.
        XElement parentElement = this.Element.Parent;
        if (parentElement != null)
        {
          // Returns null if the parent element is not a known collection kind, which also stops
          // TraverseParents.
          return Parse(parentElement);
        }
        
        return null;
      }
    }

    /// <summary>
    /// Gets the children.
    /// </summary>
    public IEnumerable<ICollection> Children
    {
      get
      {
        // Null is returned when there are no children, not an empty sequence, so callers must
        // check.
        IList<XElement> children = this.Element.Elements().ToList();
        if (children.Count > 0)
        {
          // Lazy; an unsupported child element comes back as a null entry.
          return children.Select(Parse);
        }

        return null;
      }
    }

    #endregion

    #region Public Methods and Operators

    /// <summary>
    /// The parse.
    /// </summary>
    /// <param name="element">
    /// The element.
    /// </param>
    /// <returns>
    /// A new instance of <see cref="ICollection"/> that represents the given
    /// element. If a collection doesn not support a element, null is returned.
    /// </returns>
    public static ICollection Parse(XElement element)
    {
      // entity collection
      CollectionBase collection = new EntityCollection();
      // Order matters: the first type whose Load accepts the element name wins.
      if (collection.Load(element))
      {
        return collection;
      }

      // assoziation collection
      collection = new AssociationCollection();
      if (collection.Load(element))
      {
        return collection;
      }

      // file collection
      collection = new FileCollection();
      if (collection.Load(element))
      {
        return collection;
      }
      
      return null;
    }

    /// <summary>
    /// The load.
    /// </summary>
    /// <param name="element">
    /// The element.
    /// </param>
    /// <returns>
    /// The <see cref="bool"/>.
    /// </returns>
    public abstract bool Load(XElement element);

    /// <summary>
    /// The loadable.
    /// </summary>
    /// <param name="element">
    /// The element.
    /// </param>
    /// <returns>
    /// True if the implementation is able to read the element.
    /// </returns>
    public abstract bool Loadable(XElement element);

    /// <summary>
    /// The traverse parents.
    /// </summary>
    /// <returns>
    /// The <see cref="IEnumerable{T}"/>.
    /// </returns>
    public IEnumerable<ICollection> TraverseParents()
    {
      // The result runs from the root collection down to this one, for example root, building,
      // floor.
      IList<ICollection> ancestorEnumerable = new List<ICollection>();
      ICollection current = this;

      // walk from bottom (this) up to the root collection and insert dom elemetns
      // of the collections at the beginning than the previous insert to get ordered
      // list.
      do
      {
        // Inserting at the front keeps root-first order but costs linear time per level.
        ancestorEnumerable.Insert(0, current);
        current = current.Parent;
      } while (current != null);

      return ancestorEnumerable;
    }

    #endregion
  }
}
