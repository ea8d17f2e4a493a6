/*
 * Per section type, builds report information and tells whether the section can be shown.
 */
namespace Selsatia.Sollemex.Core.EndUserDoc.Report.Sections
{
    public interface IEndUserSubReportInformationFactory
    {
        IReportInformationEndUserReport Create(EndUserSectionReportType reportType);
        bool CanShowSubReport(EndUserSectionReportType reportType);
    }
}
