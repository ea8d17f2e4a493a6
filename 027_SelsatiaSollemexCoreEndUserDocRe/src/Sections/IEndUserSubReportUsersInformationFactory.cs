/*
 * Creates the users section data source; it has no visibility check.
 */
namespace Selsatia.Sollemex.Core.EndUserDoc.Report.Sections
{
    public interface IEndUserSubReportUsersInformationFactory
    {
        EndUserSubReportUsersDataSource CreateReportSource();
    }
}
