using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Selsatia.Sollemex.Universal;

namespace Selsatia.Sollemex.Core.Dialogs
{
    /// <summary>
    ///     Handles the displaying and closing of Dialogs.
    /// </summary>
    public interface IDialogBase
    {
        #region Public Properties

        /// <summary>
        ///     List of futher buttons which can be displayed in the dialog
        /// </summary>
        ObservableCollection<MessageDialogCommand> Commands { get; }

        /// <summary>
        ///     Content of the message that should be displayed in the dialog.
        /// </summary>
        string Content { get; set; }

        /// <summary>
        ///     Title property of this dialog
        /// </summary>
        string Title { get; set; }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        ///     Show the dialog and wait for it to terminate. Await the returning value for the result the callback executing at
        ///     the commands.
        /// </summary>
        /// <returns>The result of the Callback of the selected dialog button, , if selected, otherwise dialog closing value or cancel</returns>
        Task<MessageDialogCommand> ShowDialogAsync();

        /// <summary>
        ///     Closes the Dialog with a parameter
        /// </summary>
        /// <param name="result">The parameter</param>
        void Close(MessageDialogCommand result);

        #endregion
    }
}
