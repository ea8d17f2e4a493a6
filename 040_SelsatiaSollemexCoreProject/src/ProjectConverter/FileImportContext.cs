namespace Selsatia.Sollemex.Core.Project.ProjectConverter
{
    /// <summary>
    /// Defines the context of import.
    /// </summary>
    public enum FileImportContext
    {
        /// <summary>
        /// Context which indicates that the source file was a terminal project file.
        /// </summary>
        Terminal = 0,

        /// <summary>
        /// Context which indicates that the source file was a terminal template file.
        /// </summary>
        Template
    }
}
