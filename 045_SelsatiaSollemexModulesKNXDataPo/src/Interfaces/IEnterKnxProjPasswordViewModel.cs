using System;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces
{
    /// <summary>
    ///     This ViewModel is shown, if the KNX project file needs a password
    /// </summary>
    public interface IEnterKnxProjPasswordViewModel : IDialogBase, IDialogViewModel<MessageDialogCommand>
    {
        /// <summary>
        /// Occurs when the user presses "OK"
        /// </summary>
        event EventHandler TryPasswordEvent;

        /// <summary>
        /// Occurs when the entered password is wrong.
        /// </summary>
        event EventHandler PasswordWrongEvent;
        
        /// <summary>
        /// Tries the password.
        /// </summary>
        void TryPassword();

        /// <summary>
        /// The entered password  
        /// </summary>
        string EnteredPassword { get; set; }

        /// <summary>
        /// Result of parsing the knx proj file
        /// </summary>
        KnxProjImportResult KnxProjImportResult { get; set; }
    }
}
