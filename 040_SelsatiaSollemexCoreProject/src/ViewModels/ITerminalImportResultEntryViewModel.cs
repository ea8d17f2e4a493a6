/*
 * Contract for one import result row: its message text and icon style name.
 */
namespace Selsatia.Sollemex.Core.Project.ViewModels
{
    public interface ITerminalImportResultEntryViewModel
    {
        string Text { get; }
        string IconStyleName { get; }
    }
}
