using Selsatia.Sollemex.Core.Contracts.Reports;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.Reports.ReportDataSources
{
	/// <summary>
	/// Interface factory for the usersreportinformation.
	/// </summary>
	public interface IUsersReportInformationFactory
	{
		/// <summary>
		/// Creates the specified template path.
		/// </summary>
		/// <returns>The usersinformation.</returns>
		IReportInformation Create();
	}
}
