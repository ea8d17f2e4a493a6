/*
 * Binds the view model first, builds the XAML elements, and then passes itself to the view model
 * so it can wire up the created browser control.
 */
namespace Selsatia.Sollemex.Core.Ui.ScanCertificate
{
    using Contracts.ScanCertificate;

    public partial class ScanCertificateView
    {
        public ScanCertificateView(IScanCertificateViewModel viewModel)
        {
            this.DataContext = viewModel;

            this.InitializeComponent();

            viewModel.RegisterElements(this);
        }
    }
}
