/*
 * Opens a project for the lifetime of an instance if it is not already open and records whether
 * the caller is authorized for it. Dispose closes the project only if this instance opened it, so
 * a project that was already open stays open.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.Security;

namespace Selsatia.Sollemex.Core.Project.Export
{
    internal class ProjectOpener : IProjectOpener
    {
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly IProjectPasswordService projectPasswordService;
        private readonly bool projectNeedsToBeClosedAgain;

        public ProjectOpener(IProjectModel project, ICurrentProjectProvider currentProjectProvider, IProjectPasswordService projectPasswordService)
        {
            this.currentProjectProvider = currentProjectProvider;
            this.projectPasswordService = projectPasswordService;
            if (!currentProjectProvider.IsProjectOpen(project))
            {
                // project must be opened AND closed to be saved correctly
                projectNeedsToBeClosedAgain = true;
                // Here Authorized means only that OpenProject returned Success; any other result
                // leaves it false.
                Authorized = ProjectOpenResult.Success.Equals(currentProjectProvider.OpenProject(project));
            }
            else
            {
                // The project was already open, so authorization comes from the password service
                // instead.
                Authorized = this.projectPasswordService.IsAuthorized(project);
            }
        }

        public bool Authorized { get; set; }

        public void Dispose()
        {
            if (projectNeedsToBeClosedAgain)
            {
                currentProjectProvider.CloseProject();
            }
        }
    }
}
