namespace Selsatia.Sollemex.ViewModel
{
    using Selsatia.Sollemex.ConfigurationServiceClient;
    using Selsatia.Sollemex.Universal;

    /// <summary>
    /// The init values view model.
    /// </summary>
    public class InitValuesViewModel
    {
        /// <summary>
        /// The save command.
        /// </summary>
        private RelayCommand saveCommand;

        /// <summary>
        /// The user name.
        /// </summary>
        private string userName;

        /// <summary>
        /// Gets or sets the user name.
        /// </summary>
        public string UserName
        {
            get
            {
                return this.userName;
            }

            set
            {
                this.userName = value;
            }
        }

        /// <summary>
        /// Gets the save command.
        /// </summary>
        public RelayCommand SaveCommand
        {
            get
            {
                // The command is created once, on first read, and reused afterwards.
                return this.saveCommand = this.saveCommand ?? new RelayCommand(param => this.Save(), param => this.CanSave(), false);
            }
        }

        /// <summary>
        /// The save.
        /// </summary>
        public void Save()
        {
            // Only creates a SettingsModel holding the entered name; nothing here stores or
            // returns it.
            var configurationServiceClient = new SettingsModel { UserName = this.UserName };
        }

        private bool CanSave()
        {
            // Allows saving only when the name contains at least one non-whitespace character.
            if (!string.IsNullOrEmpty(userName) && !string.IsNullOrEmpty(this.userName.Trim()))
            {
                return true;
            }

            return false;
        }
    }
}
