/*
 * View model for a close confirmation dialog that covers either closing the project or closing the
 * whole application. Setting OnlyProjectDependency picks the matching title and confirmation texts
 * from resources; until it is set, both texts are empty. Executing CloseObvobexCommand records the
 * confirmation in ShouldCloseObvobex and asks the view controller to close the dialog.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.WorkInProgress;
using Selsatia.Sollemex.Core.Properties;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Interfaces;


namespace Selsatia.Sollemex.Core.ViewModel
{
    public class CloseDialogViewModel:ICloseDialogViewModel
    {
        private readonly IViewController viewController;
        /// <summary>
        /// False until the close command runs; this class never resets it to false.
        /// </summary>
        private bool shouldclose;
        private bool onlyProjectDependency;
        private string titeldescription = string.Empty;
        private string confirmtext = string.Empty;

        public CloseDialogViewModel(IViewController viewController)
        {
            this.viewController = viewController;
        }

        public System.Windows.Input.ICommand CloseObvobexCommand
        {
            get
            {
                // Each read builds a new RelayCommand that calls CloseObvobex.
                return new RelayCommand(param => this.CloseObvobex(), false);
            }
        }

        public string TitelDescription
        {
            get
            {
                return titeldescription;
            }
        }

        public string ConfirmText 
        { 
            get
            {
                return confirmtext;
            }
        }

        public bool OnlyProjectDependency 
        { 
            get
            {
                return onlyProjectDependency;
            }
            set
            {
                onlyProjectDependency = value;
                // Every assignment, even of the same value, reloads both texts.
                InitUi();
            }
        }

        public IEnumerable<IWorkInProgressPlugin> WorkInProgressPlugins { get; set; }

        public bool ShouldCloseObvobex
        {
            get
            {
                return shouldclose;
            }
        }

        private void CloseObvobex()
        {
            // Set before the dialog is closed so a caller reading ShouldCloseObvobex after the dialog
            // returns sees the confirmation.
            shouldclose = true;
           this.viewController.CloseWorkInProgressDialog();
        }

        private void InitUi()
        {
            // True selects the project texts, false the application texts.
            if (OnlyProjectDependency)
            {
                titeldescription = Resource.CloseDialogTitle_CloseProject;
                confirmtext = Resource.CloseDialogConfirm_CloseProject;
            }
            else
            {
                titeldescription = Resource.CloseDialogTitle_CloseObvobex;
                confirmtext = Resource.CloseDialogConfirm_CloseObvobex;
            }
        }     
    }
}
