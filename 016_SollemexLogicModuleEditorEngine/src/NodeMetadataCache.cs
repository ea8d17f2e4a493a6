/*
 * Keeps node metadata in a dictionary keyed by stream id, with every read and write taken under
 * one lock so lookups, snapshots and merges may run from different threads. Lookups by node
 * description, or by node type and version, first turn their input into a stream id through
 * NodeMetadata.BuildStreamId and then go through the string TryGet, so every path shares the same
 * key format and lock.
 */
namespace Sollemex.LogicModule.Editor.Engine
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Diagnostics.Contracts;
    using global::LogicModule.Engine.Core;
    using global::LogicModule.Engine.Core.Interfaces;
    using global::LogicModule.Engine.Core.LogicPageModel;

    /// <summary>
    /// The node metadata cache.
    /// </summary>
    [Serializable]
    public class NodeMetadataCache : INodeMetadataCache
    {
        /// <summary>
        /// The sync object.
        /// </summary>
        private readonly object syncObject = new object();

        /// <summary>
        /// The node types.
        /// </summary>
        private readonly IDictionary<string, NodeMetadata> nodeTypes = new Dictionary<string, NodeMetadata>();

        /// <inheritdoc />
        public IDictionary<string, NodeMetadata> RetrieveCopy()
        {
            // Entries are copied into a new dictionary while locked, so callers can enumerate the
            // snapshot without holding the lock; the metadata objects themselves are shared, not
            // cloned.
            IDictionary<string, NodeMetadata> result = new Dictionary<string, NodeMetadata>();

            lock (this.syncObject)
            {
                foreach (var kvp in this.nodeTypes)
                {
                    result.Add(kvp.Key, kvp.Value);
                }
            }

            return result;
        }

        /// <inheritdoc />
        [SuppressMessage("Performance", "CA1822:Mark members as static", Justification = "Required by the interface.")]
        public NodeMetadata TryGet(string id)
        {
            lock (this.syncObject)
            {
                // A missing id yields null rather than an exception; a null id makes the
                // dictionary throw.
                return this.nodeTypes.TryGetValue(id, out NodeMetadata nodeMetadata)
                    ? nodeMetadata
                    : null;
            }
        }

        /// <inheritdoc />
        public NodeMetadata TryGet(NodeDescription nodeDescription)
        {
            string id = NodeMetadata.BuildStreamId(nodeDescription);
            return this.TryGet(id);
        }

        /// <inheritdoc />
        public void Update(IList<KeyValuePair<string, NodeMetadata>> newNodes, IEnumerable<string> nodeIdsToDelete)
        {
            lock (this.syncObject)
            {
                // Deletions run before additions, so an id that is both deleted and supplied in
                // newNodes ends up holding the new value. Either argument may be null and is then
                // skipped.
                if (nodeIdsToDelete != null)
                {
                    foreach (var nodeId in nodeIdsToDelete)
                    {
                        this.nodeTypes.Remove(nodeId);
                    }
                }

                if (newNodes != null)
                {
                    foreach (var kvp in newNodes)
                    {
                        // The indexer overwrites instead of throwing, so an existing id is
                        // replaced, and if newNodes holds the same key twice the later entry wins.
                        this.nodeTypes[kvp.Key] = kvp.Value;
                    }
                }
            }
        }

        /// <inheritdoc />
        public void Update(IList<KeyValuePair<string, NodeMetadata>> newNodes)
        {
           this.Update(newNodes, null);
        }

        /// <inheritdoc />
        [SuppressMessage("Microsoft.Design", "CA1055:UriReturnValuesShouldNotBeStrings", Justification = "Required by the interface.")]
        public string GetNodeAssemblyPath(string fileContainerId, string nodeType, string version)
        {
            if (string.IsNullOrEmpty(nodeType))
            {
                throw new ArgumentException("The node type must not be empty.");
            }

            if (string.IsNullOrEmpty(version))
            {
                throw new ArgumentException("The version must not be empty.");
            }

            // An id that is not cached makes TryGet return null, and the null-conditional then
            // returns null instead of throwing.
            string streamId = NodeMetadata.BuildStreamId(nodeType, version);
            NodeMetadata nodeMetadata = this.TryGet(streamId);
            return nodeMetadata?.AssemblyPath;
        }
    }
}
