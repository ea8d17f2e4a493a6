/*
 * Search button control that implements ISearchButtonUserControl. It takes its view model through
 * the constructor and binds it as the DataContext before the XAML loads.
 */
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Device.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Selsatia.Sollemex.Core.Ui
{
    /// <summary>
    /// Interaction logic for SearchButtonUserControl.xaml
    /// </summary>
    public partial class SearchButtonUserControl : UserControl, ISearchButtonUserControl
    {
        public SearchButtonUserControl(ISearchButtonViewModel searchButtonViewModel)
        {
            this.DataContext = searchButtonViewModel;
            this.InitializeComponent();
        }
    }
}
