namespace Selsatia.Sollemex.Modules.SyriTro.ViewModels
{
    using System.Windows.Input;

    using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

    /// <summary>
    /// Represents the view model of the text view.
    /// </summary>
    public interface IShowDiagnosticPageViewModel : IDialogViewModel<string>
    {
        /// <summary>
        /// Gets the title to show in the view.
        /// </summary>
        string Title { get; }

        /// <summary>
        /// Gets the description to show in the view.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Gets the command that is executed to close the dialog.
        /// </summary>
        ICommand CloseCommand { get; }

        /// <summary>
        /// Inits the view model with the given title and description.
        /// </summary>
        /// <param name="title">The title for the view.</param>
        /// <param name="description">The description for the view.</param>
        void ShowDialog(string title, string description);
    }
}
