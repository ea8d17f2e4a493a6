/*
 * Code-behind that takes its node-management view model through the constructor and sets it as the
 * DataContext before loading the XAML content.
 */
namespace Sollemex.LogicModule.Editor.Views
{
    using Sollemex.LogicModule.Editor.ViewModels.Container;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for LogicNodeManagementView.xaml
    /// </summary>
    public partial class LogicNodeManagementView : UserControl
    {
        public LogicNodeManagementView(LogicNodeManagementViewModel viewModel)
        {
            this.DataContext = viewModel;
            this.InitializeComponent();
        }
    }
}
