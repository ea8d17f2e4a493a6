namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Rules.Firmware
{
    using Models;

    /// <summary>
    /// Describes a validation methode to validate an <see cref="IConfiguration"/>.
    /// </summary>
    public interface IProjectTemplateFirmwareContentValidator
    {
        /// <summary>
        /// Validates an <see cref="IConfiguration"/>.
        /// </summary>
        /// <param name="validation">The object to write validation results to.</param>
        /// <param name="configuration">The configuration to validate.</param>
        void Validate(IProjectTemplateValidationResult validation, IConfiguration configuration);
    }
}
