using Selsatia.Sollemex.Core.Ui.Properties;

namespace Selsatia.Sollemex.Core.Ui.Reports
{
	/// <summary>
	/// Summary description for UsersReport.
	/// </summary>
	public partial class UsersReport : Telerik.Reporting.Report
	{
		/// <summary>
		/// Layout, bindings and formatting rules all come from InitializeComponent; callers must
		/// supply the Header parameter.
		/// </summary>
		public UsersReport()
		{
            InitializeComponent();
		}
	}
}
