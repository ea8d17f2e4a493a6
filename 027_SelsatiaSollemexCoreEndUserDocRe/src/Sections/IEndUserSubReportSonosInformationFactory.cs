/*
 * Creates Sonos section data and tells whether that section may appear.
 */
namespace Selsatia.Sollemex.Core.EndUserDoc.Report.Sections
{
    public interface IEndUserSubReportSonosInformationFactory
    {
        EndUserSubReportSonosDataSource CreateReportSource();
        bool CanShowSubReport();
    }
}
