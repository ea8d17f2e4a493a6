using System.Collections.Generic;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts
{
    /// <summary>
    ///     Handles all Atom feeds entries which are of the same type
    /// </summary>
    public interface IEntityHandler
    {
        /// <summary>
        /// Both Create overloads take an optional targetCollection, and Update takes one as well.
        /// </summary>
        IServiceObject Create(SimpleSyndicationItem syndicationItem, IServiceObjectCollection targetCollection = null);

        IServiceObject Create(IIdObject idObject, IServiceObjectCollection targetCollection = null);

        /// <summary>
        /// Applies a service change event to the model that the event names.
        /// </summary>
        void Update(IServiceChangeUpdateEvent updateEvent, IServiceObjectCollection targetCollection = null);

        /// <summary>
        /// Deletes the entity and walks its children as well.
        /// </summary>
        void DeleteTraverseChildren(IIdObject entityIdObject);

        /// <summary>
        ///     must reset all parsers containing this uri
        /// </summary>
        void Reset(string uri, IServiceObjectReadOnlyCollection targetCollection);

        /// <summary>
        /// Models found in childCollection under parent.
        /// </summary>
        IEnumerable<IServiceObject> GetModels(IServiceObject parent, QualifiedName childCollection);
    }
}
