/*
 * Dialog view model with two commands that close the dialog, giving false for cancel and true for
 * open; OpenOldProjectDialogService returns that result from ShouldOpenProject when it shows the
 * dialog.
 */
using System.Windows.Input;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;

namespace Selsatia.Sollemex.Core.Ui.Project.OldProject
{
    /// <summary>
    ///     <see cref="IOpenOldProjectDialogViewModel" />
    /// </summary>
    public class OpenOldProjectDialogViewModel : DialogViewModelBase<bool>, IOpenOldProjectDialogViewModel
    {
        /// <summary>
        ///     Creates an instance 
        /// </summary>
        public OpenOldProjectDialogViewModel()
        {
            // nameof keeps this name in step with the view class if the class is renamed.
            ViewName      = nameof(OpenOldProjectDialogView);
            CancelCommand = new RelayCommand( _ => Close( false ), false );
            OpenCommand   = new RelayCommand( _ => Close( true ), false );
        }

        /// <inheritdoc />
        public ICommand CancelCommand { get; }

        /// <inheritdoc />
        public ICommand OpenCommand { get; }
    }
}
