/*
 * Hosts the final assistant step: the constructor takes a view model implementing the nested
 * interface and binds the control to it. The nested view model wires two relay commands to private
 * handlers, and the commissioning command delegates to the injected view controller to open the
 * commissioning popup.
 */
using System.Windows.Controls;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal;

namespace Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.Completion
{
    /// <summary>
    /// Interaktionslogik für CompletionStepView.xaml
    /// </summary>
    public partial class CompletionStepView : UserControl
    {
        public CompletionStepView(CompletionStepView.ICompletionStepViewModel viewModel)
        {
            // The data context is set before InitializeComponent so that bindings declared in the
            // XAML resolve against the view model as soon as the layout loads.
            DataContext = viewModel;
            InitializeComponent();
        }

        /// <summary>
        /// View model of the final assistant step.
        /// </summary>
        public interface ICompletionStepViewModel
        {
            ICommand ShowCommissioningViewCommand { get; }

            ICommand ShowStartPageCommand { get; }
        }

        internal class CompletionStepViewModel : CompletionStepView.ICompletionStepViewModel
        {
            private readonly IViewController viewController;

            public CompletionStepViewModel(IViewController viewController)
            {
                this.viewController = viewController;
                this.ShowCommissioningViewCommand = new RelayCommand(this.ShowCommissioning, false);
                this.ShowStartPageCommand = new RelayCommand(this.ShowStartPage, false);
            }

            public ICommand ShowCommissioningViewCommand { get; }

            public ICommand ShowStartPageCommand { get; }

            private void ShowStartPage(object obj)
            {
            }

            private void ShowCommissioning(object obj)
            {
                this.viewController.OpenCommissioningPopup();
            }
        }
    }
}
