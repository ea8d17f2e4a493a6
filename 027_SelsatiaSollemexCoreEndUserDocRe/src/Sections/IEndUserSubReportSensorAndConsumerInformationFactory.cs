/*
 * Creates sensor and consumer section data and tells whether that section may appear.
 */
namespace Selsatia.Sollemex.Core.EndUserDoc.Report.Sections
{
    public interface IEndUserSubReportSensorAndConsumerInformationFactory
    {
        EndUserSubReportSensorAndConsumerDataSource CreateReportSource();
        bool CanShowSubReport();
    }
}
