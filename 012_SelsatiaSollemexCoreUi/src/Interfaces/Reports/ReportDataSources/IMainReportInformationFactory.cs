using Selsatia.Sollemex.Core.Contracts.Reports;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.Reports.ReportDataSources
{
	/// <summary>
	/// Interface for the mainreportinformation factory.
	/// </summary>
	public interface IMainReportInformationFactory
	{
		/// <summary>
		/// Creates the specified template path.
		/// </summary>
		/// <returns>Mainreportinformation.</returns>
		IReportInformation Create();
	}
}
