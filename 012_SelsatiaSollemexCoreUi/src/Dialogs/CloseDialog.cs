/*
 * Builds the view model from a supplied factory, handing it the close request and a callback that
 * sets this window's dialog result, then loads the window's markup.
 */
using Selsatia.Sollemex.Core.Contracts.WorkInProgress;
using Selsatia.Sollemex.Core.Ui.ViewModel;
using Selsatia.Sollemex.CustomControls;
using System;

namespace Selsatia.Sollemex.Core.Ui.Dialogs
{
    /// <summary>
    /// Interaction logic for CloseDialog.xaml
    /// </summary>
    public partial class CloseDialog : SelsatiaWindow
    {
        #region initialize

        public CloseDialog(Func<WorkInProgressCommandRequestEnum, Action<bool?>, WorkInProgressDialogViewModel> viewModel,
            WorkInProgressCommandRequestEnum closeRequest)
        {
            // The lambda lets the view model report its outcome by assigning DialogResult on this
            // window.
            DataContext = viewModel(closeRequest, result => DialogResult = result);

            // The DataContext is already assigned here, so markup bindings resolve against the
            // view model.
            InitializeComponent();
        }

        #endregion initialize
    }
}
