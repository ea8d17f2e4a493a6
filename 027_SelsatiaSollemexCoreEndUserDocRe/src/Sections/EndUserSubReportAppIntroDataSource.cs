/*
 * Holds the administrator login name that the app-intro subreport displays.
 */
namespace Selsatia.Sollemex.Core.EndUserDoc.Report.Sections
{
  public class EndUserSubReportAppIntroDataSource : EndUserSubReportDataSourceBase
  {
    public string AdminLoginName { get; set; }
  }
}
