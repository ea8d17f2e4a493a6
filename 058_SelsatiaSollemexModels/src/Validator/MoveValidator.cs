namespace Selsatia.Sollemex.Models.Validator
{
    using System;
    using Selsatia.Sollemex.Core.Interfaces.Model;
    using Selsatia.Sollemex.Universal.Interfaces;

    /// <summary>
    /// This class validates a move operation
    /// </summary>
    public class MoveValidator : IMoveValidator
    {
        /// <summary>
        /// Analyser for children properties
        /// </summary>
        private readonly IChildrenDepthAnalyser childrenDepthAnalyser;
       
        /// <summary>
        /// Analyser for data model children collections
        /// </summary>
        private readonly IDataModelChildrenCollectionAnalyser dataModelAnalyser;

        /// <summary>
        /// Initializes a new instance of the <see cref="MoveValidator"/> class.
        /// </summary>
        /// <param name="childrenDepthAnalyser">children depth analyser</param>
        /// <param name="dataModelAnalyser">data model analyser</param>
        public MoveValidator(IChildrenDepthAnalyser childrenDepthAnalyser, IDataModelChildrenCollectionAnalyser dataModelAnalyser)
        {
            this.childrenDepthAnalyser = childrenDepthAnalyser;
            this.dataModelAnalyser = dataModelAnalyser;
        }

        /// <summary>
        /// Checks the depth for the move target
        /// </summary>
        /// <param name="model">model to be moved</param>
        /// <param name="targetCollection">target collection</param>
        /// <returns>true, if valid move</returns>
        public bool ValidateDepth(IServiceObject model, IServiceObjectReadOnlyCollection targetCollection)
        {
            int modelHierarchyDepth = this.childrenDepthAnalyser.GetDepth(model);
            // A depth of 0 means the model has no children to place. Such a move always passes,
            // and the target collection is not queried.
            if (modelHierarchyDepth > 0)
            {
                int targetCollectionChildCount = this.dataModelAnalyser.GetCount(targetCollection.Id.Uri);
                // The moved hierarchy's depth may not exceed the target's direct child count. For
                // example, depth 3 against a count of 2 is rejected, while depth 2 against a count
                // of 2 passes.
                if (modelHierarchyDepth > targetCollectionChildCount)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Checks whether the moved object and the move target belong to the same project
        /// </summary>
        /// <param name="movingServiceObject">object to be moved</param>
        /// <param name="targetCollection">target collection</param>
        /// <returns>true, if valid move</returns>
        public bool ValidateInvolvedProjects(IServiceObject movingServiceObject, IServiceObjectReadOnlyCollection targetCollection)
        {
            // Objects from different projects compare unequal here, so any cross-project move is
            // rejected.
            return movingServiceObject.Id.GetProjectId() == targetCollection.Id.GetProjectId();
        }

        /// <summary>
        /// Checks that the move target does not lie below the moved object
        /// </summary>
        /// <param name="movingServiceObject">object to be moved</param>
        /// <param name="targetCollection">target collection</param>
        /// <returns>true, if valid move</returns>
        public bool ValidateRecursiveHierarchy(IServiceObject movingServiceObject, IServiceObjectReadOnlyCollection targetCollection)
        {
            // The target lies below the moving object when that object's id appears in the
            // target's URI path. Any substring match counts, so moving an object into its own
            // subtree returns false.
            if (targetCollection.Id.Uri.ToString().Contains(movingServiceObject.Id.Id))
            {
                return false;
            }

            return true;
        }
    }
}
