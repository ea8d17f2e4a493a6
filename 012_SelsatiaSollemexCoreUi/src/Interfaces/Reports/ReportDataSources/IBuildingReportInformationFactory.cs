using Selsatia.Sollemex.Core.Contracts.Reports;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.Reports.ReportDataSources
{
	/// <summary>
	/// Interface factory for the buildingreportinformation.
	/// </summary>
	public interface IBuildingReportInformationFactory
	{
		/// <summary>
		/// Creates the specified template path.
		/// </summary>
		/// <returns>The buildingreport.</returns>
		IReportInformation Create();
	}
}
