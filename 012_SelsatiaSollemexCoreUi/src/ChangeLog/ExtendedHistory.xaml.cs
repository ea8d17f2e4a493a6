/*
 * Code-behind for the extended history window, which receives its view model through the
 * constructor.
 */
namespace Selsatia.Sollemex.Core.Ui.ChangeLog
{
    using System.Windows;
    using Contracts.ChangeLog;
    using CustomControls;

    /// <summary>
    /// Interaction logic for ExtendedHistory.xaml
    /// </summary>    
    public partial class ExtendedHistory : SelsatiaWindow
    {
        public ExtendedHistory(IExtendedHistoryViewModel extendedHistoryViewModel)
        {
            // The DataContext is set before InitializeComponent, so the XAML bindings already see
            // the view model when they are created.
            this.DataContext = extendedHistoryViewModel;
            InitializeComponent();
        }
    }
}
