namespace Sollemex.LogicModule.Editor.Engine
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using global::LogicModule.ObjectModel;

    /// <summary>
    /// Provides the service for the editor ui
    /// </summary>
    public interface IEditorServiceInternal : IEditorService, INodeContextService
    {
        /// <summary>
        /// The get key for node.
        /// </summary>
        /// <param name="node">
        /// The node.
        /// </param>
        /// <returns>
        /// The key.
        /// </returns>
        [SuppressMessage("Design", "CA1062:Validate arguments of public methods", Justification = "Required by the interface.")]
        Guid GetKeyForNode(ILogicNode node);
    }
}
