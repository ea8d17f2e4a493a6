using Selsatia.Sollemex.Core.Contracts.Reports;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.Reports.ReportDataSources
{
	/// <summary>
	/// Interface factory for the remoteaccessreportinformation.
	/// </summary>
	public interface IRemoteAccessReportInformationFactory
	{
		/// <summary>
		/// Creates the specified template path.
		/// </summary>
		/// <returns>The remoteaccessinformation.</returns>
		IReportInformation Create();
	}
}
