/*
 * Declares creation of the data source for the app introduction section.
 */
namespace Selsatia.Sollemex.Core.EndUserDoc.Report.Sections
{
    public interface IEndUserSubReportAppIntroInformationFactory
    {
        EndUserSubReportAppIntroDataSource CreateReportSource();
    }
}
