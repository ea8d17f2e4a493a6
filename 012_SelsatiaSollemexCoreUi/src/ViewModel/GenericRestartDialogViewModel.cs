/*
 * Immutable text holder for a restart dialog: the constructor stores the title, header, content
 * and footer, and the get-only properties return them unchanged afterwards.
 */
using Selsatia.Sollemex.Core.Ui.Interfaces.ViewModel;

namespace Selsatia.Sollemex.Core.Ui.ViewModel
{
    public class GenericRestartDialogViewModel : IGenericRestartDialogViewModel
    {
        public GenericRestartDialogViewModel(string title, string header, string content, string footer)
        {
            this.Title = title;
            this.Header = header;
            this.Content = content;
            this.Footer = footer;
        }

        public string Title { get; }

        public string Header { get; }

        public string Content { get; }

        public string Footer { get; }
    }
}
