namespace Sollemex.LogicModule.Editor.Engine
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using global::LogicModule.Engine.Core;
    using global::LogicModule.Engine.Core.Interfaces;
    using global::LogicModule.Engine.Core.LogicPageModel;

    /// <summary>
    /// The NodeMetadataCache interface.
    /// </summary>
    public interface INodeMetadataCache : INodeExtractor
    {
        /// <summary>
        /// The update metadata list.
        /// </summary>
        /// <param name="newNodes">
        /// This will be merged to old and existing nodes.
        /// </param>
        void Update(IList<KeyValuePair<string, NodeMetadata>> newNodes);

        /// <summary>
        /// Try getting the meta data.
        /// </summary>
        /// <param name="id">
        /// The node full name e.g (BASIC::SR)
        /// </param>
        /// <returns>
        /// The node Metadata.
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1055:UriReturnValuesShouldNotBeStrings", Justification = "Required by interface.")]
        NodeMetadata TryGet(string id);

        /// <summary>
        /// The try get the node meta data.
        /// </summary>
        /// <param name="nodeDescription">
        /// The node description.
        /// </param>
        /// <returns>
        /// The node meta data.
        /// </returns>
        NodeMetadata TryGet(NodeDescription nodeDescription);

        /// <summary>
        /// Retrieves the first value associated with the specified key.
        /// </summary>
        /// <returns>
        /// An immutable collection of the keys in the Dictionary.
        /// </returns>
        IDictionary<string, NodeMetadata> RetrieveCopy();

        /// <summary>
        /// Updates the cache by adding and removing nodes.
        /// </summary>
        /// <param name="newNodes">Nodes that will be merged into the old nodes.</param>
        /// <param name="nodeIdsToDelete">Internal node ids that will be deleted from the cache, useful to get rid of old versions.</param>
        void Update(IList<KeyValuePair<string, NodeMetadata>> newNodes, IEnumerable<string> nodeIdsToDelete);
    }
}
