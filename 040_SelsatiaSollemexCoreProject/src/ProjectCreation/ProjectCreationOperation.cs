/*
 * Creates a project model by handing a name, repository and optional description to the injected
 * project operations. The shorter Create overloads chain into the three-argument one, supplying a
 * default name from resources and no converted project.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.ProjectCreation;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.Projects.Operations;

namespace Selsatia.Sollemex.Core.Project.ProjectCreation
{
    using Resources = Selsatia.Sollemex.Resources.Resources;

    public class ProjectCreationOperation : IProjectCreationOperation
    {
        private readonly IProjectOperations projectOperations;

        public ProjectCreationOperation(IProjectOperations projectOperations)
        {
            this.projectOperations = projectOperations;
        }

        public IProjectModel Create(IRepository repository)
        {
            return Create(repository, Resources.DefaultTextNewProject);
        }

        public IProjectModel Create(IRepository repository, string projectName)
        {
            return Create(repository, projectName, null);
        }

        public IProjectModel Create(IRepository repository, string projectName, IProject convertedProject)
        {
            // The null check runs first so ShouldBuildDescription never reads a null project; if
            // any of the three export-tool values is null, a null description is passed on.
            var description = convertedProject != null && ShouldBuildDescription(convertedProject) ? BuildDescriptionFromTemplateImport(convertedProject) : null;
            return projectOperations.Create(projectName, repository, description);
        }

        private string BuildDescriptionFromTemplateImport(IProject convertedProject)
        {
            // Joins the four parts with CRLF, each resource label followed directly by its value
            // with no separator added here.
            return Resources.HistoryActionCreatedFromTemplate
                   + "\r\n" + Resources.ExportToolName + convertedProject.ExportToolName
                   + "\r\n" + Resources.ExportToolManufacturer + convertedProject.ExportToolManufacturer
                   + "\r\n" + Resources.ExportToolVersion + convertedProject.ExportToolVersion;
        }

        private bool ShouldBuildDescription(IProject convertedProject)
        {
            // Empty strings still count as present; only null blocks the description.
            return convertedProject.ExportToolName != null
                && convertedProject.ExportToolManufacturer != null
                && convertedProject.ExportToolVersion != null;
        }
    }
}
