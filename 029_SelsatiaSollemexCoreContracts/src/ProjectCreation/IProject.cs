namespace Selsatia.Sollemex.Core.Contracts.ProjectCreation
{
    using System.Collections.Generic;

    /// <summary>
    /// Keeps objects descriptions for <see cref="Selsatia.Sollemex.Core.Contracts.Projects.IProjectModel"/>s
    /// independent of technical objects.
    /// Using objects of this type makes it possible to create project data out of foreign data sites.
    /// The interface contains connection to a <see cref="Selsatia.Sollemex.Core.Contracts.Projects.ProjectModel"/>
    /// and all <see cref="Selsatia.Sollemex.Core.Contracts.ProjectCreation.IDevice">devices</see> and 
    /// <see cref="Selsatia.Sollemex.Core.Contracts.ProjectCreation.ITypedElement">typed objects</see>.
    /// </summary>
    public interface IProject
    {
        /// <summary>
        /// Gets name of exporting tool.
        /// Gets used to inform user about possible converison problems.
        /// </summary>
        string ExportToolName { get; }

        /// <summary>
        /// Gets manufacturer of the exporting tool.
        /// Gets used inform user about possible conversion problems.
        /// </summary>
        string ExportToolManufacturer { get; }

        /// <summary>
        /// Gets version of the exporting tool.
        /// Gets used to inform user about possible conversion problems.
        /// </summary>
        string ExportToolVersion { get; }

        /// <summary>
        /// Gets project settings
        /// </summary>
        IProjectSettings Settings { get; }

        /// <summary>
        /// Gets all <see cref="Selsatia.Sollemex.Core.Contracts.ProjectCreation.IDevice"/>s
        /// that are part of an imported project
        /// </summary>
        IEnumerable<IDevice> Devices { get; }

        /// <summary>
        /// Get all typed elements that are part of an imported project
        /// </summary>
        IEnumerable<ITypedElement> TypedElements { get; }

        /// <summary>
        /// Gets all users that are part of an imported project
        /// </summary>
        IEnumerable<IUser> Users { get; }

        /// <summary>
        /// Gets a flag whether a project may has validation problems after load.
        /// </summary>
        bool ProjectMayHaveValidationProblems { get; }
    }
}
