using System.Collections.Generic;

using Selsatia.Sollemex.Core.Contracts.Reports;
using Selsatia.Sollemex.Core.Ui.Reports.ReportDataSources;

using Telerik.Reporting;

namespace Selsatia.Sollemex.Core.Ui.Interfaces
{
	/// <summary>
	/// Defines properties and methods for main report data.
	/// </summary>
	public interface IMainReportDataSource : IReportSource
	{
		/// <summary>
		/// Gets the print date.
		/// </summary>
		/// <value>The print date.</value>
		string PrintDate { get; }

		/// <summary>
		/// Gets the documentation.
		/// </summary>
		/// <value>
		/// The documentation.
		/// </value>
		string Documentation { get; }

		/// <summary>
		/// Gets the report side.
		/// </summary>
		/// <value>
		/// The report side.
		/// </value>
		string Side { get; }

		/// <summary>
		/// Gets the project name.
		/// </summary>
		/// <value>
		/// The name of the project.
		/// </value>
		string Project { get; }

		/// <summary>
		/// Gets the installer information.
		/// </summary>
		/// <value>
		/// The installer information.
		/// </value>
		InstallerInformation Installer { get; }

		/// <summary>
		/// Gets the Customer Address.
		/// </summary>
		/// <value>
		/// The Customer Address.
		/// </value>
		CustomerAddress CustomerAddress { get; }

		/// <summary>
		/// Gets the report sources.
		/// </summary>
		/// <value>The report sources.</value>
		List<InstanceReportSource> ReportSources { get; }
	}
}
