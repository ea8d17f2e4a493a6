using Selsatia.Sollemex.Core.Contracts.Reports;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.Reports.ReportDataSources
{
	/// <summary>
	/// Interface for the generalreportinformation factory.
	/// </summary>
	public interface IGeneralReportInformationFactory
	{
		/// <summary>
		/// Creates the specified template path.
		/// </summary>
		/// <returns>Generalreportinformation.</returns>
		IReportInformation Create();
	}
}
