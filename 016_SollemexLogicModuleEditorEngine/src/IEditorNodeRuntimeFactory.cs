namespace Sollemex.LogicModule.Editor.Engine
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using global::LogicModule.Engine.Core;
    using global::LogicModule.Engine.Core.Interfaces;
    using global::LogicModule.Engine.Core.LogicPageModel;
    using global::LogicModule.ObjectModel;

    /// <summary>
    /// Stores the <see cref="NodeMetadata"/> of all nodes.
    /// </summary>
    public interface IEditorNodeRuntimeFactory : IDisposable
    {
        /// <summary>
        /// Gets or sets the base path.
        /// </summary>
        string BasePath { get; set; }

        /// <summary>
        /// Create the node facade.
        /// </summary>
        /// <param name="nodeDescription">The node descriptor.</param>
        /// <returns>The newly created node facade.</returns>
        /// <exception cref="InvalidOperationException">The NodeMetadata does not contain the node or the assembly is empty.</exception>
        INodeFacade CreateNodeFacade(NodeDescription nodeDescription);

        /// <summary>
        /// The update metadata list.
        /// </summary>
        /// <param name="newNodes">
        /// This will be merged to old and existing nodes.
        /// </param>
        void Update(IList<KeyValuePair<string, NodeMetadata>> newNodes);
    }
}
