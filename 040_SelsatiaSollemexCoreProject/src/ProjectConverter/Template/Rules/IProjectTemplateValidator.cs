namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Rules
{
    using Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Models;

    /// <summary>
    /// Describes a validation methode to validate an <see cref="IConfiguration"/>.
    /// </summary>
    public interface IProjectTemplateValidator
    {
        /// <summary>
        /// Validates an <see cref="IConfiguration"/>.
        /// </summary>
        /// <param name="configuration">The configuration to validate.</param>
        /// <returns>The validation result.</returns>
        IProjectTemplateValidationResult Validate(IConfiguration configuration);
    }
}
