/*
 * Creates one report information object without arguments, unlike the per-section factory.
 */
namespace Selsatia.Sollemex.Core.EndUserDoc.Report
{
    public interface IEndUserReportInformationFactory
    {
        IReportInformationEndUserReport Create();
    }
}
