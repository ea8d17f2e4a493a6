/*
 * Undo/redo rule that matches a PUT sent to a collection URL of the project entity collection.
 */
using Selsatia.BaseSystem.Rest;
using Selsatia.Service.Configuration.DataModel;
using Selsatia.Service.Configuration.Handler.Request;

namespace Selsatia.Service.Configuration.Data.DataContext.Pool.Rules
{
    public class ProjectEntityRule : IUndoRedoRule
    {
        #region Implementation of IUndoRedoRule

        /// <summary>
        /// Matches the specified collection.
        /// </summary>
        /// <param name="collection">The collection.</param>
        /// <param name="method">The method.</param>
        /// <param name="url">The URL.</param>
        /// <returns></returns>
        public bool Match(ICollection collection, HttpMethod method, BaseSystem.Url.RestUri url)
        {
            // All three conditions must hold. A PUT to another resource type in that collection,
            // or any other method on the collection URL, does not match.
            return method.Equals(HttpMethod.Put) && url.Type == RestUriParser.ResourceType.Collection
                && collection.Uid.Equals(Definitions.ProjectEntityCollectionUid);
        }

        #endregion
    }
}
