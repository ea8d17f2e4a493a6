/*
 * Marks a collection as undo related when its parent chain has more than one entry and any entry
 * is the project entity collection.
 */
namespace Selsatia.Service.Configuration.Data.DataContext.Pool.Rules
{
    using System.Collections.Generic;
    using System.Linq;

    using BaseSystem.Url;
    using DataModel;
    
    using Handler.Request;

    using Model;

    public class ProjectChildrenRule : IUndoRedoRule
    {
        public bool Match(ICollection collection, HttpMethod method, RestUri url)
        {
            bool isUndoRelatedRequest = false;
            IList<ICollection> collectionParents = collection.TraverseParents().ToList();
            // A chain of one entry yields false even if that entry is the project collection.
            if (collectionParents.Count > 1)
            {
                isUndoRelatedRequest = collectionParents.Any(c => c.Uid.Equals(Definitions.ProjectEntityCollectionUid));
            }

            return isUndoRelatedRequest;
        }
    }
}
