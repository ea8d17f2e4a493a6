namespace Selsatia.Sollemex.Core.Contracts.Projects
{
    /// <summary>
    /// Defines operation that needs to be executed when opening a project from file.
    /// </summary>
    /// <remarks>
    /// This extension service has to be used when project open operations should be executed, that are
    /// project specific and couldn't be done by the scope item like <see cref="IAdditionalOpenProjectOperation"/> does.
    /// </remarks>
    public interface IProjectOpenOperation
    {
        /// <summary>
        /// Gets whether the version matches the current project service version.
        /// </summary>
        bool VersionMatches { get; }

        /// <summary>
        /// Performs an automatic upgrade of the project model.
        /// </summary>
        /// <param name="model">The project model.</param>
        void HandleVersionMismatch(IProjectModel model);
    }
}
