using System.Collections.Generic;

using Telerik.Reporting;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.Reports
{
	/// <summary>
	/// Interface for the mainreportservice to create the main projectreport
	/// </summary>
	public interface IMainReportService
	{
		/// <summary>
		/// Gets the main report.
		/// </summary>
		/// <value>The main report.</value>
		Telerik.Reporting.Report MainReport { get; }

		/// <summary>
		/// Adds the sub reports.
		/// </summary>
		/// <param name="subReports">The sub reports.</param>
		void AddSubReports(IEnumerable<Report> subReports);
	}
}
