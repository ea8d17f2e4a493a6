namespace Selsatia.Sollemex.Core.Project.ViewModels
{
    /// <summary>
    /// Describes a viewmodel of a project file import result entry.
    /// </summary>
    public interface IFileImportResultEntryViewModel
    {
        /// <summary>
        /// Gets the text of this entry.
        /// </summary>
        string Text { get; }

        /// <summary>
        /// Gets the name of the style used to show an icon for this entry.
        /// </summary>
        string IconStyleName { get; }
    }
}
