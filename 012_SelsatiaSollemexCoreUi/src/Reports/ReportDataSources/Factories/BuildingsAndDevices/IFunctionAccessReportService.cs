/*
 * Access report service: a function model plus a caller-supplied list of report value sources,
 * which is the only result channel in its void signature.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Reports;

namespace Selsatia.Sollemex.Core.Ui.Reports.ReportDataSources.Factories.BuildingsAndDevices
{
    public interface IFunctionAccessReportService
    {
        void Add(IFunctionModel function, IList<IReportValueDataSource> reportValueDataSources);
    }
}
