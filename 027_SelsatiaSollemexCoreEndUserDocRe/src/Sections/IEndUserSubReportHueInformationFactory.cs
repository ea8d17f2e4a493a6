/*
 * Creates Hue section data and tells whether that section may appear.
 */
namespace Selsatia.Sollemex.Core.EndUserDoc.Report.Sections
{
    public interface IEndUserSubReportHueInformationFactory
    {
        EndUserSubReportHueDataSource CreateReportSource();
        bool CanShowSubReport();
    }
}
