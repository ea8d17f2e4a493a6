/*
 * Carries the outcome of fetching a project configuration: either the returned text with a success
 * status, or a given status with an empty configuration string. Both properties are fixed at
 * construction.
 */
namespace Selsatia.Sollemex.Core.Project
{
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.Projects;

    public class ProjectConfigurationResult : IProjectConfigurationResult, IGetProjectStatus
    {
        public ProjectConfigurationResult(string response)
        {
            this.ProjectConfiguration = response;
            this.ImportStatus = ImportedProjectStatus.Success;
        }

        public ProjectConfigurationResult(ImportedProjectStatus importStatus)
        {
            this.ProjectConfiguration = string.Empty;
            this.ImportStatus = importStatus;
        }

        public string ProjectConfiguration { get; }

        public ImportedProjectStatus ImportStatus { get; }
    }
}
