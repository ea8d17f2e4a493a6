/*
 * Builds the license report through the layout setup generated by the designer.
 */
namespace Selsatia.Sollemex.Core.Licensing.Report
{
    public partial class LicenseReport : Telerik.Reporting.Report
    {
        public LicenseReport()
        {
            // Creates all sections, bindings and the required Header parameter.
            InitializeComponent();
        }
    }
}
