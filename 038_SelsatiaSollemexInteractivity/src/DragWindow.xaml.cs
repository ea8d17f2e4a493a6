/*
 * A WPF user control that takes drag-drop info as its binding source.
 */
using System.Windows.Controls;

namespace Selsatia.Sollemex.Interactivity
{
    /// <summary>
    /// Interaction logic for DragWindow.xaml
    /// </summary>
    public partial class DragWindow
        : UserControl
    {
        public DragWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to this() so the markup loads before DataContext is set.
        /// </summary>
        public DragWindow(Universal.Interfaces.DragDrop.IDragDropInfo viewModel) : this()
        {
            DataContext = viewModel;
        }
    }
}
