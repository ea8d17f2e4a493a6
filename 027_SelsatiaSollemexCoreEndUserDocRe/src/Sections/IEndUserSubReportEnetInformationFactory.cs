/*
 * Creates Enet section data and tells whether that section may appear.
 */
namespace Selsatia.Sollemex.Core.EndUserDoc.Report.Sections
{
    public interface IEndUserSubReportEnetInformationFactory
    {
        EndUserSubReportEnetDataSource CreateReportSource();
        bool CanShowSubReport();
    }
}
