/*
 * Trade report service: a function model plus a caller-supplied report value list, which is the
 * only output of the void signature.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Reports;

namespace Selsatia.Sollemex.Core.Ui.Reports.ReportDataSources.Factories.BuildingsAndDevices
{
    public interface IFunctionTradeReportService
    {
        void Add(IFunctionModel function, IList<IReportValueDataSource> reportValueDataSources);
    }
}
