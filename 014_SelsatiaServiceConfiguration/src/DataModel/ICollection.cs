using System.Collections.Generic;

namespace Selsatia.Service.Configuration.DataModel
{
    /// <summary>
    /// A node in the data model's collection tree. Parent is followed upward and Children downward.
    /// </summary>
    public interface ICollection
    {
        string Title { get; }

        string Uid { get; }

        string UriPart { get; }

        string QualifiedName { get; }


        /// <summary>
        /// Parent of this collection.
        /// </summary>
        ICollection Parent { get; }

        IEnumerable<ICollection> Children { get; }

        /// <summary>
        /// Traverses all parents, the closes parent will be provided as first element.
        /// </summary>
        /// <returns>
        /// The sequence of parent, grandparents and so on.
        /// </returns>
        IEnumerable<ICollection> TraverseParents();
    }
}
