namespace Sollemex.LogicModule.Editor.Reports {
    using System.ComponentModel;

    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

    using Editor.Models;

    using Selsatia.Sollemex.Core.Contracts.Reports;
    using Selsatia.Sollemex.Core.Reporting;

    using Properties;

    using Telerik.Reporting;

    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.Types;

    /// <summary>
    /// Report rendered per logic page through the Report Control; its data source is the object
    /// handed to GetLogicDiagramReport.
    /// </summary>
    public class LogicDiagramReport : TelerikReport, ISollemexReport<LogicPageModel>, IReportGroup {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LogicDiagramReport"/> class.
        /// </summary>
        public LogicDiagramReport() { this.Filters.Clear(); }

        #endregion
    }
}
