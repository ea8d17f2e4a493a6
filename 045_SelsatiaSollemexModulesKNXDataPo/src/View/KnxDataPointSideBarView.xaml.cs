namespace Selsatia.Sollemex.Modules.KNXDataPoint.View
{
    using System.Windows;
    using System.Windows.Controls;

    using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces;

    /// <summary>
    /// Interaction logic for KnxDataPointSideBarView.xaml
    /// </summary>
    public partial class KnxDataPointSideBarView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="KnxDataPointSideBarView"/> class.
        /// </summary>
        /// <param name="sidebarViewModel">The Sidebar ViewModel.</param>
        public KnxDataPointSideBarView(IKnxDataPointSideBarViewModel sidebarViewModel)
        {
            // DataContext is set before InitializeComponent so bindings in the XAML resolve
            // against the sidebar view model from the start.
            this.DataContext = sidebarViewModel;
            this.InitializeComponent();
        }

        private void DefaultValueLostFocus(object sender, RoutedEventArgs e)
        {
            var dataPointViewModel = ((IKnxDataPointSideBarViewModel)this.DataContext).CurrentDataPointViewModel;
            dataPointViewModel?.SetDefaultValue(((TextBox)sender).Text);
            dataPointViewModel?.SaveCommand.Execute(null);
        }
    }
}
