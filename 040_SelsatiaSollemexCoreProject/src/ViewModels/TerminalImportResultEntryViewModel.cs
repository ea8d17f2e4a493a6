/*
 * Immutable pair of message text and icon style name for one row in the import result dialog;
 * either value may be null.
 */
namespace Selsatia.Sollemex.Core.Project.ViewModels
{
    public class TerminalImportResultEntryViewModel : ITerminalImportResultEntryViewModel
    {
        public TerminalImportResultEntryViewModel(string text, string iconStyleName)
        {
            Text = text;
            IconStyleName = iconStyleName;
        }

        public string Text { get; }

        public string IconStyleName { get; }
    }
}
