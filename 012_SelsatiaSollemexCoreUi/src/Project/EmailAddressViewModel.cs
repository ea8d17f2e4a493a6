using System.ComponentModel;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

namespace Selsatia.Sollemex.Core.Ui.Project
{
    /// <summary>
    /// View model for email address.
    /// </summary>
    public class EmailAddressViewModel : INotifyPropertyChanged, IEmailAddressViewModel
    {
        private RelayCommand deleteCommand;
        private string emailAddress;
        /// <summary>
        /// An event that is raised when a property is changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets the delete email address command.
        /// </summary>
        public RelayCommand DeleteEmailAddressCommand
        {
            get
            {
                // The command is created lazily on first access and then reused, so bindings
                // always get the same instance.
                return this.deleteCommand ?? (this.deleteCommand = new RelayCommand(
                    param => this.DeleteEmailAddress(),
                    param => this.CanDeleteEmailAddress()));
            }
        }

        /// <summary>
        /// Gets or sets the email address.
        /// </summary>
        public string EmailAddress
        {
            get
            {
                return this.emailAddress;
            }

            set
            {
                this.emailAddress = value;
                // The handler is checked for null because raising an event with no subscribers
                // would throw.
                if (this.PropertyChanged != null)
                {
                    // Raised on every set, even when the new value equals the old one.
                    this.PropertyChanged(this, new PropertyChangedEventArgs("EmailAddress"));
                }
            }
        }

        private void DeleteEmailAddress()
        {
        }

        private bool CanDeleteEmailAddress()
        {
            return true;
        }
    }
}
