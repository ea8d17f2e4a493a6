namespace Selsatia.Sollemex.Core.ViewModel
{
    using System.Collections.Generic;
    using System.Windows.Input;

    using Selsatia.Sollemex.Core.Contracts.WorkInProgress;


    /// <summary>
    /// Defines a close dialog view model
    /// </summary>
    public interface ICloseDialogViewModel
    {
        /// <summary>
        /// Defines the CloseObvobex Command.
        /// </summary>
        ICommand CloseObvobexCommand
        {
            // Read-only, so implementations supply the command once and views only bind to it.
            get;
        }

        /// <summary>
        /// Gets or sets the work in progress plugins.
        /// </summary>
        IEnumerable<IWorkInProgressPlugin> WorkInProgressPlugins
        {
            // Settable, unlike the other members, so the work in progress plugins can be handed in
            // after construction.
            get; set;
        }

        /// <summary>
        /// Defines id the OBVOBEX has to be closed.
        /// </summary>
        bool ShouldCloseObvobex { get; }

        /// <summary>
        /// Gets a value indicating the text on Close confirmation dialog window.
        /// </summary>
        string TitelDescription
        {
            // Read-only text for the close confirmation window; implementations decide its
            // content.
            get;
        }

        /// <summary>
        /// Gets a value indicating the text on closed confirmation dialog window.
        /// </summary>
        string ConfirmText
        {
            // Read-only text shown once closing has been confirmed.
            get;
        }

        /// <summary>
        /// Mirrors the onlyProjectDependency argument of IViewController.ShowWorkInProgressDialog,
        /// which limits the check to project dependent items.
        /// </summary>
        bool OnlyProjectDependency { get; set; }
    }
}
