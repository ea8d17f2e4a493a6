using System.Collections.Generic;
using System.Xml.Linq;
using static Selsatia.Service.Configuration.DataModel.Association;

namespace Selsatia.Service.Configuration.DataModel
{
    /// <summary>
    /// The parsed data model. Lookups take relative URLs, uids or URI parts.
    /// </summary>
    public interface IDataModel
    {
        XElement DataModelXml { get; }

        IEnumerable<ICollection> GetChildCollections(string relativeUrl);

        ICollection GetCollection(string relativeUrl);

        ICollection GetCollectionByUid(string uid);

        IEnumerable<ICollection> GetRootCollections();

        /// <summary>
        ///     Gets the name of the navigation properity to get from one <paramref name="fromCollection" />
        ///     to the other <paramref name="toCollection" />  if such a property exists
        /// </summary>
        End GetAssociatedEnd(AssociationCollection fromCollection, EntityCollection toCollection);

        /// <summary>
        /// Overload that takes no target collection.
        /// </summary>
        End GetAssociatedEnd(AssociationCollection fromCollection);

        bool MatchEntityCollection(string relativeUrl);

        bool MatchAssociationCollection(string relativeUrl);
        string GetEntityTypeByUriPart(string collectionPart);
        bool MatchFileCollection(string relativeUrl);
        bool HasAssociations(ICollection collection);

        /// <summary>
        /// Tells whether a relative URL matches the data model.
        /// </summary>
        bool Match(string relativeUrl);
    }
}
