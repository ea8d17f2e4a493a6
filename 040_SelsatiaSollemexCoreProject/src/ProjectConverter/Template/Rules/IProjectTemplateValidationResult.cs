namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Rules
{
    using System.Collections.Generic;
    using Selsatia.Sollemex.Core.Contracts.ProjectConverter;
    using Firmware;

    /// <summary>
    /// Describes a validation result for a project template.
    /// </summary>
    public interface IProjectTemplateValidationResult
    {
        /// <summary>
        /// Gets or sets a value indicating whether this result is valid.
        /// </summary>
        bool IsValid { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this result has warnings.
        /// </summary>
        bool HasWarnings { get; set; }

        /// <summary>
        /// Gets the validation report.
        /// </summary>
        IResultDetails Details { get; }

        /// <summary>
        /// Gets the list of firmwares used for the template.
        /// </summary>
        IList<IProjectTemplateFirmware> UsedFirmwares { get; }

        /// <summary>
        /// Tries to add a used template identifier.
        /// </summary>
        /// <param name="id">The identifier to try to add.</param>
        /// <returns><c>true</c> if this <see cref="IProjectTemplateValidationResult"/> did not contain the <paramref name="id"/>; <c>false</c> otherwise</returns>
        bool TryAddUsedId(int id);

        /// <summary>
        /// Retrieves the next unused template identifier.
        /// </summary>
        /// <param name="id">The next unused template identifier.</param>
        /// <returns><c>true</c> if there are unused ids; <c>false</c> otherwise</returns>
        bool TryGetUnusedId(out int id);
    }
}
