namespace Selsatia.Sollemex.Core.Contracts.ProjectMetadata
{
    using System;
    
    using Selsatia.Sollemex.Core.Contracts.Projects;

    /// <summary>
    /// Applies a change to a workbench project. Passing a history key records the change under that
    /// key; null is the default.
    /// </summary>
    public interface IUpdateWorkbenchProjectService
    {
        /// <summary>
        /// Modify the Projekt in the Workbench
        /// </summary>
        /// <param name="projectModifications">Modifications Action</param>
        /// <param name="workBenchProject">Project to Modify</param>
        /// <param name="historyKey">Key in History</param>
        void ModifyProject(Action<IProjectModel> projectModifications, IProjectModel workBenchProject, string historyKey = null);
    }
}
