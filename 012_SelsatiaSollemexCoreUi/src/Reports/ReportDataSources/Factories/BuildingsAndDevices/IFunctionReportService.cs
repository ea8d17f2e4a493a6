/*
 * Takes a location, an isSyriTro flag and a caller-supplied list of generic report sources; the
 * void signature leaves that list as its only output.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Reports;

namespace Selsatia.Sollemex.Core.Ui.Reports.ReportDataSources.Factories.BuildingsAndDevices
{
    public interface IFunctionReportService
    {
        void Add(ILocationModel child, bool isSyriTro, IList<IGenericReportSource> functions);
    }
}
