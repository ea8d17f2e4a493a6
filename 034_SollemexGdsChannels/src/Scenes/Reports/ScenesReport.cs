using Telerik.Reporting;

namespace Sollemex.GdsChannels.Scenes.Reports
{
	/// <summary>
	/// The scenes report; its designer layout is not part of the sources, so it is a blank report that
	/// takes the <see cref="ScenesReportDataSource"/> as its data source.
	/// </summary>
	public class ScenesReport : Report
	{
	}
}
