/*
 * Backs a close confirmation dialog for either Obvobex as a whole or only the project. Setting
 * OnlyProjectDependency picks which pair of resource texts fills TitelDescription and ConfirmText;
 * until it is set, both stay empty. Running CloseObvobexCommand sets ShouldCloseObvobex to true
 * and asks the view controller to close the work-in-progress dialog. The caller reads the flag
 * after the dialog is gone to learn whether the user confirmed.
 */
using System;
using Selsatia.Sollemex.Core.Contracts.WorkInProgress;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Ui.Interfaces.ViewModel;
using Selsatia.Sollemex.Resources;
using System.Windows.Input;
using Selsatia.Sollemex.Universal;

namespace Selsatia.Sollemex.Core.Ui.ViewModel
{
    public class CloseDialogViewModel : ICloseDialogViewModel
    {
        private string titeldescription = String.Empty;
        private string confirmtext = String.Empty;
        /// <summary>
        /// Stays false unless the close command runs; nothing in this class sets it back to false.
        /// </summary>
        private bool shouldclose;
        private readonly IViewController viewController;
        private bool onlyProjectDependency;

        public CloseDialogViewModel(IViewController viewController)
        {
            this.viewController = viewController;
        }

        public ICommand CloseObvobexCommand
        {
            get
            {
                // A new command object is returned on every read; each one calls CloseObvobex when
                // run and ignores its parameter.
                return new RelayCommand(param => CloseObvobex(), false);
            }
        }
        
        public string TitelDescription
        {
            get { return titeldescription; }
        }

        public string ConfirmText
        {
            get { return confirmtext; }
        }

        public bool OnlyProjectDependency
        {
            get { return onlyProjectDependency; }
            set
            {
                onlyProjectDependency = value;
                // InitUi runs on every set, even when the value is unchanged, so both texts always
                // match the current flag.
                InitUi();
            }
        }

        public System.Collections.Generic.IEnumerable<IWorkInProgressPlugin> WorkInProgressPlugins { get; set; }
        
        public bool ShouldCloseObvobex
        {
            get { return shouldclose; }
        }

        /// <summary>
        /// The flag is set before the dialog closes so the caller can read ShouldCloseObvobex once the
        /// dialog has gone.
        /// </summary>
        private void CloseObvobex()
        {
            shouldclose = true;
            viewController.CloseWorkInProgressDialog();
        }
     
        private void InitUi()
        {
            if(OnlyProjectDependency)
            {
                titeldescription = Resources.Resources.CloseDialogTitle_CloseProject;
                confirmtext = Resources.Resources.CloseDialogConfirm_CloseProject;
            }
            else
            {
                titeldescription = Resources.Resources.CloseDialogTitle_CloseObvobex;
                confirmtext = Resources.Resources.CloseDialogConfirm_CloseObvobex;
            }
        }
    }
}
