using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Dialogs;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Extensions;
using Res = Selsatia.Sollemex.Resources.Resources;

namespace Selsatia.Sollemex.Core.Ui.Dialogs
{
    /// <summary>
    /// Dialogfenster zum Ändern des Passworts.
    /// </summary>
    public class PasswordChangeDialogViewModel : MessageDialogViewModel, IPasswordChangeDialogViewModel, IDialogBase
    {
        /// <summary>
        /// Konstruktor. Vorbelegung verschiedener Standardwerte.
        /// </summary>
        public PasswordChangeDialogViewModel(IDialogService dialogService) : base(dialogService)
        {
            Title = Res.ChangePasswordDialogTitle;
            // nameof keeps the view lookup name in step with a renamed view class.
            base.ViewName = nameof(PasswordChangeDialogView);

            // Save is enabled only while CanChangePassword holds; the command parameter reaches
            // CloseDialog but is ignored.
            SavePasswordCommand = new RelayCommand(p => CloseDialog(p), p => CanChangePassword(), false);
        }

        public string HelpChapter => "main/General/Settings.htm#SettingsPassword";

        /// <summary>
        /// Eingegebenes Passwort.
        /// </summary>
        public string EnteredPassword {
            get { return Get<string>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Gerätename.
        /// </summary>
        public string DeviceName {
            get { return Get<string>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Kennzeichnet, ob die Inhalte der beiden Passwort-Textboxen übereinstimmen.
        /// </summary>
        public bool PasswordConsistent {
            // Never computed here; whoever compares the two entries must set it.
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Befehl für "Ändern".
        /// </summary>
        public ICommand SavePasswordCommand {
            get;
        }

        /// <summary>
        /// Explicit implementation so IDialogBase callers reach the base close.
        /// </summary>
        void IDialogBase.Close(MessageDialogCommand result)
        {
            base.Close(result);
        }

        /// <summary>
        /// Schließt das Fenster.
        /// </summary>
        private void CloseDialog(object obj)
        {
            // Always closes with a default MessageDialogCommand.
            Close(new MessageDialogCommand());
        }

        /// <summary>
        /// Kennzeichnet, ob das Ändern des Passwortes möglich ist bzw. alle eingegebenen Daten korrekt sind (z. B. Passwort stimmt überein).
        /// </summary>
        private bool CanChangePassword()
        {
            // Both entries must match and be non-empty; matching empty entries keep Save disabled.
            return PasswordConsistent && !EnteredPassword.IsEmpty();
        }
    }
}
