/*
 * Channel report service with the same shape: a function model in, and a caller-supplied report
 * value list as the only result channel.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Reports;

namespace Selsatia.Sollemex.Core.Ui.Reports.ReportDataSources.Factories.BuildingsAndDevices
{
    public interface IFunctionChannelReportService
    {
        void Add(IFunctionModel function, IList<IReportValueDataSource> right);
    }
}
