/*
 * Backs the data point picker dialog: the cancel command calls the base Cancel, and the create
 * command passes its string parameter to the base Close, which is typed by the string argument.
 */
using System.Windows.Input;
using Selsatia.Sollemex.Universal;
using Prism.Commands;

namespace Sollemex.LogicModule.Editor.ViewModels
{
    /// <summary>
    /// Handles input of the 'choose data point' dialog
    /// </summary>
    public class ChooseDataPointDialogViewModel : DialogViewModelBase<string>
    {
        public ChooseDataPointDialogViewModel()
        {
            ViewName = "ChooseDataPointDialogView";

            this.CancelCommand = new DelegateCommand(this.Cancel);
            this.CreateCommand = new DelegateCommand<string>(this.Close);

        }

        public ICommand CancelCommand { get; }
        public ICommand CreateCommand { get; }
    }
}
