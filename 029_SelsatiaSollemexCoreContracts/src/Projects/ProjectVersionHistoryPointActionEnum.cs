/*
 * Action recorded on each IProjectVersionHistoryPoint. Only Created is given a value (0); the rest
 * count up to Upgrade = 14.
 */
namespace Selsatia.Sollemex.Core.Contracts.Projects
{
    using Selsatia.Sollemex.Universal.Converter;
    using System.ComponentModel;

    /// <summary>
    /// Action types for project history points
    /// </summary>
    [TypeConverter(typeof(DefaultEnumTypeConverter<ProjectVersionHistoryPointActionEnum>))]
    public enum ProjectVersionHistoryPointActionEnum
    {
        Created = 0,
        /// <summary>
        /// Values are positional, so inserting a member renumbers every member after it.
        /// </summary>
        Imported,
        Duplicated,
        CopiedAndConverted,
        Converted,
        ConvertedDatamodel,
        DuplicateAfterImport,
        DuplicateAfterImportWithConverting,
        ImportedFromProjectFile,
        AutomaticDataModelUpgrade,
        AutomaticUpgrade,
        CreatedProjectFromTemplate,
        Transformed,
        Unknown,
        Upgrade
    }
}
