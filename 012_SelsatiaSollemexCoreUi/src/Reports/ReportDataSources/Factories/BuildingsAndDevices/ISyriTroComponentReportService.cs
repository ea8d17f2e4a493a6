/*
 * Same signature as the function report service: a location, an isSyriTro flag and a
 * caller-supplied generic report source list as the only output.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Reports;

namespace Selsatia.Sollemex.Core.Ui.Reports.ReportDataSources.Factories.BuildingsAndDevices
{
    public interface ISyriTroComponentReportService
    {
        void Add(ILocationModel location, bool isSyriTro, IList<IGenericReportSource> components);
    }
}
