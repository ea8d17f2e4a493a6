namespace Selsatia.Sollemex.Core.Contracts.ProjectSettings
{
    using System.Collections.Generic;

    using Selsatia.Sollemex.Core.Contracts.Projects;

    /// <summary>
    /// <see cref="ISystemSettingDependencyService"/> provides also services which calculates situations with more end solutions
    /// </summary>
    /// <remarks>
    /// This method deals with two sophisticated services because the systems are manageable for the projects in the moment and the user can activate only one of the
    /// different systems.
    /// </remarks>
    public interface ISystemSettingDependencyService
    {
        /// <summary>
        /// Systems that are created for a new project of the given project type.
        /// </summary>
        IEnumerable<SystemTypeEnum> GetSystemsForCreation(ProjectType projectType);

        /// <summary>
        /// Systems the user can choose from.
        /// </summary>
        IEnumerable<SystemTypeEnum> GetSystemsForSelection();

        /// <summary>
        /// Applications that are created with the given system for the given project type.
        /// </summary>
        IEnumerable<ApplicationType> GetApplicationsForCreation(SystemTypeEnum systemType, ProjectType projectType);

        /// <summary>
        /// Applications that can be selected under the given system.
        /// </summary>
        IEnumerable<ApplicationType> GetApplicationsForSelection(SystemTypeEnum systemType);

        /// <summary>
        /// Reverse lookup: the systems in which the given application can be selected.
        /// </summary>
        IEnumerable<SystemTypeEnum> GetSystemTypesForApplicationOnSelection(ApplicationType applicationType);
    }
}
