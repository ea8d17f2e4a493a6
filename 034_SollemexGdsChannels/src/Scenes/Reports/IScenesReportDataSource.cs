using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Reports;

namespace Sollemex.GdsChannels.Scenes.Reports
{
    /// <summary>
    /// Supplies column captions and row data for the scenes report.
    /// </summary>
    public interface IScenesReportDataSource : IReportSource
    {
        string RowHeaderSceneSet { get; }
        string RowHeaderDevice { get; }
        string RowHeaderChannel { get; }
        string RowHeaderTrigger { get; }
        string RowHeaderDataPoints { get; }

        /// <summary>
        /// One row per scene set data point, shown under the header captions above.
        /// </summary>
        IEnumerable<SceneReportRow> SceneInformation { get; }
    }
}
