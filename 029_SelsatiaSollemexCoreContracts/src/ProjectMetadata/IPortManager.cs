namespace Selsatia.Sollemex.Core.Contracts.ProjectMetadata
{
    /// <summary>
    /// Connects ports for the project that is currently open in the workbench.
    /// </summary>
    public interface IPortManager
    {
        /// <summary>
        /// Sets up Connection with current workbench project
        /// </summary>
        /// <param name="projectId">ProjectId</param>
        void SetupConnectionForProject(string projectId);
    }
}
