/*
 * Code-behind that sets the injected license manager view model as DataContext before
 * InitializeComponent, so the XAML bindings find it on load.
 */
using System.Windows.Controls;
using Selsatia.Sollemex.Core.Licensing.ViewModels;

namespace Selsatia.Sollemex.Core.Licensing.Views
{
    /// <inheritdoc />
    public partial class LicenseManagerView
    {
        /// <inheritdoc />
        public LicenseManagerView(ILicenseManagerViewModel viewModel)
        {
            DataContext = viewModel;
            InitializeComponent();
        }
    }
}
