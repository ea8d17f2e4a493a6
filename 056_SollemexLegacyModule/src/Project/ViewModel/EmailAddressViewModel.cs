/*
 * Holds one e-mail address for data binding and raises PropertyChanged each time EmailAddress is
 * set. It builds its delete command lazily and offers a static regex check of address format.
 */
using System.Text.RegularExpressions;
using System.ComponentModel;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

namespace Sollemex.LegacyModule.Project.ViewModel
{
    public class EmailAddressViewModel : INotifyPropertyChanged, IEmailAddressViewModel
    {
        #region Fields

        private RelayCommand deleteCommand;
        private string emailAddress;

        #endregion

        #region Events

        #region PropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #endregion

        #region Properties

        public RelayCommand DeleteEmailAddressCommand
        {
            get
            {
                // The command is built on first read and cached, so every binding gets the same
                // instance.
                return deleteCommand ?? (deleteCommand = new RelayCommand(param => DeleteEmailAddress(),
                                                                          param => CanDeleteEmailAddress(), false));
            }
        }

        public string EmailAddress
        {
            get
            {
                return emailAddress;
            }
            set
            {
                emailAddress = value;
                // The event fires on every set, even when the value is unchanged; the null check
                // skips it when nothing is subscribed.
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("EmailAddress"));
                }
            }
        }

        #endregion

        #region Methods

        public static bool IsEmail(string inputEmail)
        {
            // Null and empty input return false before the regex runs, because Regex.IsMatch
            // throws on null.
            if (string.IsNullOrEmpty(inputEmail))
            {
                return (false);
            }
            var strRegex = @"^([a-zA-Z0-9_\-\.]+)@((\[[0-9]{1,3}" +
                  @"\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9\-]+\." +
                  @")+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$";
            var re = new Regex(strRegex);
            if (!re.IsMatch(inputEmail))
            {
                return (false);
            }
            else
            {
                return (true);
            }
        }

        private void DeleteEmailAddress()
        {
            
        }

        private bool CanDeleteEmailAddress()
        {
            return true;
        }

        #endregion
    }
}
