/*
 * Datapoint report service: takes a function model and a caller-supplied report value list, which
 * is the only output the void signature allows.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Reports;

namespace Selsatia.Sollemex.Core.Ui.Reports.ReportDataSources.Factories.BuildingsAndDevices
{
    public interface IFunctionDatapointReportService
    {
        void Add(IFunctionModel function, IList<IReportValueDataSource> right);
    }
}
