namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces
{
    using System.Windows.Input;

    /// <summary>
    /// Defines the default cancel dialog view model.
    /// </summary>
    public interface IDefaultCancelDialogViewModel
    {
        /// <summary>
        /// Defines a command, which clicks the cancel button of the dialog.
        /// </summary>
        ICommand CancelCommand
        {
            // Read-only, so the cancel behaviour is supplied by the implementation.
            get;
        }

        /// <summary>
        /// Gets or sets the content message.
        /// </summary>
        object Message
        {
            // Typed object, so any content can be shown. This matches the content argument of
            // IViewController.ShowDefaultCancelDialog.
            get; set;
        }

        /// <summary>
        /// Settable, so the header can be replaced when the dialog is reused.
        /// </summary>
        string HeaderText { get; set; }
    }
}
