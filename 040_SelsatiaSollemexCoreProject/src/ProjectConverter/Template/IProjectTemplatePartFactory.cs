namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Template
{
    using Selsatia.Sollemex.Core.Contracts.ProjectCreation;
    using Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Rules;

    /// <summary>
    /// Describes a methode to create project items.
    /// </summary>
    public interface IProjectTemplatePartFactory
    {
        /// <summary>
        /// Creates and adds template items to a project.
        /// </summary>
        /// <param name="validation">The validated firmware information for a template.</param>
        /// <param name="configuration">The configuration information for a template.</param>
        /// <param name="project">The target project.</param>
        void CreateItems(
            IProjectTemplateValidationResult validation,
            Models.IConfiguration configuration,
            IProject project);
    }
}
