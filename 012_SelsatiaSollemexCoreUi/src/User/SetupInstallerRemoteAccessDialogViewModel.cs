/*
 * Runs a three-step dialog: the user accepts the terms of use, enters and confirms an email
 * address, and then sees a confirmation message. The flags AcceptTermsOfUse and EnterEmailAddress
 * mark the current step, and ConfigurationFinished marks the end. Continue moves from one step to
 * the next. Each input setter calls UpdateContinueEnabled, which recomputes whether Continue is
 * enabled for the current step. ShowDialog must be called first, because it selects the terms step
 * before the dialog opens. When both addresses match, the user service is asked to update remote
 * access for the given user with that address.
 */
using System.Globalization;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts.User.Model;
using Selsatia.Sollemex.Core.Contracts.User.Service;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;

namespace Selsatia.Sollemex.Core.Ui.User
{
    internal class SetupInstallerRemoteAccessDialogViewModel : DialogViewModelBase<string>, ISetupInstallerRemoteAccessDialogViewModel
    {
        private readonly IDialogService dialogService;
        private readonly IUserService userService;
        private readonly IUserModel user;
        private bool showEmailHint;
        /// <summary>
        /// Holds the state of the terms checkbox. This is separate from acceptTermsOfUse below,
        /// which only marks that the dialog is on the terms step.
        /// </summary>
        private bool acceptedTermsOfUse;
        private bool configurationFinished;
        /// <summary>
        /// Step flag. At most one of this and enterEmailAddress is set by Continue at a time, and
        /// neither is set once configuration has finished.
        /// </summary>
        private bool acceptTermsOfUse;
        private bool enterEmailAddress;
        private bool continueEnabled;
        private string emailAddress;
        private string emailVerification;
        private string configurationFinishedText;

        public SetupInstallerRemoteAccessDialogViewModel(IUserModel user, IDialogService dialogService, IUserService userService)
        {
            this.user = user;
            this.dialogService = dialogService;
            this.userService = userService;
            emailAddress = string.Empty;
            emailVerification = string.Empty;
            configurationFinishedText = string.Empty;

            CloseCommand = new RelayCommand(_ => Close(null), false);
            ContinueCommand = new RelayCommand(_ => Continue(), false);
            ViewName = "SetupInstallerRemoteAccessDialog";
        }

        #region ISetupInstallerRemoteAccessDialogViewModel members

        public string EmailAddress
        {
            get => emailAddress;

            set
            {
                emailAddress = value;
                UpdateContinueEnabled();
            }
        }

        public string EmailVerification
        {
            get => emailVerification;

            set
            {
                emailVerification = value;
                UpdateContinueEnabled();
            }
        }

        public string ConfigurationFinishedText
        {
            get => configurationFinishedText;
            set
            {
                configurationFinishedText = value;
                RaisePropertyChanged("ConfigurationFinishedText");
            }
        }

        public bool ShowEmailHint
        {
            get
            {
                return showEmailHint;
            }

            set
            {
                showEmailHint = value;
                RaisePropertyChanged("ShowEmailHint");
            }
        }

        public bool AcceptedTermsOfUse
        {
            get
            {
                return acceptedTermsOfUse;
            }

            set
            {
                acceptedTermsOfUse = value;
                UpdateContinueEnabled();
                RaisePropertyChanged("AcceptedTermsOfUse");
            }
        }

        public bool ConfigurationFinished
        {
            get
            {
                return configurationFinished;
            }

            set
            {
                configurationFinished = value;
                RaisePropertyChanged("ConfigurationFinished");
            }
        }

        public ICommand CloseCommand { get; }

        public ICommand ContinueCommand { get; }

        public ICommand HelpCommand => ApplicationCommands.Help;

        public bool AcceptTermsOfUse
        {
            get
            {
                return acceptTermsOfUse;
            }

            set
            {
                acceptTermsOfUse = value;
                UpdateContinueEnabled();
                RaisePropertyChanged("AcceptTermsOfUse");
            }
        }

        public bool EnterEmailAddress
        {
            get
            {
                return enterEmailAddress;
            }

            set
            {
                enterEmailAddress = value;
                UpdateContinueEnabled();
                RaisePropertyChanged("EnterEmailAddress");
            }
        }

        public bool ContinueEnabled
        {
            get
            {
                return continueEnabled;
            }

            set
            {
                continueEnabled = value;
                RaisePropertyChanged("ContinueEnabled");
            }
        }

        public void ShowDialog()
        {
            // Starting on the terms step means Continue stays disabled until AcceptedTermsOfUse is
            // checked. If dialogService is null, the state is set up but no dialog is shown.
            AcceptTermsOfUse = true;
            UpdateContinueEnabled();
            dialogService?.ShowDialog(this, false);
        }

        #endregion

        /// <summary>
        /// On the terms step, Continue only switches to the email step. On the email step, it
        /// either finishes or shows the hint. After finishing, both step flags are false, so
        /// further calls do nothing.
        /// </summary>
        private void Continue()
        {
            if (AcceptTermsOfUse)
            {
                AcceptTermsOfUse = false;
                EnterEmailAddress = true;
            }
            else if (EnterEmailAddress)
            {
                if (EmailAddress == EmailVerification)
                {
                    userService.UpdateRemoteAccess(user, EmailAddress, true);
                    // Inserts the entered address into the localized resource text, formatted with
                    // the current UI culture.
                    ConfigurationFinishedText = string.Format(CultureInfo.CurrentUICulture, Resources.Resources.InstallerRemoteAccessSetUp, EmailAddress);
                    // Clearing EnterEmailAddress triggers UpdateContinueEnabled, which now matches
                    // neither branch, so ContinueEnabled keeps its previous value.
                    EnterEmailAddress = false;
                    ConfigurationFinished = true;
                }
                else
                {
                    ShowEmailHint = true;
                }
            }
        }

        /// <summary>
        /// On the terms step, Continue follows the checkbox. On the email step, Continue is enabled
        /// as soon as either field is non-empty. For example, typing only the address enables it,
        /// and pressing Continue then shows the hint because the verification field is still empty.
        /// Outside both steps, the value is left unchanged.
        /// </summary>
        private void UpdateContinueEnabled()
        {
            if (AcceptTermsOfUse)
            {
                ContinueEnabled = AcceptedTermsOfUse;
            }
            else if (EnterEmailAddress)
            {
                // A null value counts as non-empty here, because null != string.Empty.
                ContinueEnabled = EmailAddress != string.Empty || EmailVerification != string.Empty;
            }
        }
    }
}
