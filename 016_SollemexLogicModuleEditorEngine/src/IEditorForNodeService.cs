namespace Sollemex.LogicModule.Editor.Engine
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// The IEditorForNodeService interface.
    /// </summary>
    [SuppressMessage("Design", "CA1034:Nested types should not be visible", Justification = "Method is only public because of composite command.")]
    public interface IEditorForNodeService
    {
        /// <summary>
        /// The clear all shared type registration.
        /// </summary>
        /// <param name="nodeKey">
        /// The node key.
        /// </param>
        void ClearAllSharedTypeRegistration(Guid nodeKey);

        /// <summary>
        /// Register ports to have the same type.
        /// </summary>
        /// <param name="nodeKey">
        /// The node key.
        /// </param>
        /// <param name="ports">The name of the ports.</param>
        /// <returns>The key off the group.</returns>
        Guid RegisterSharedType(Guid nodeKey, params string[] ports);

        /// <summary>
        /// Remove a group.
        /// </summary>
        /// <param name="nodeKey">
        /// The node key.
        /// </param>
        /// <param name="key">The key off the group.</param>
        void RemoveSharedTypeGroup(Guid nodeKey, Guid key);

        /// <summary>
        /// Get the current shared type information.
        /// </summary>
        /// <param name="nodeKey">
        /// The node key.
        /// </param>
        /// <returns>Collection off all shared type groups.</returns>
        string[][] GetSameTypeInformation(Guid nodeKey);
    }
}
