namespace Sollemex.LogicModule.Editor.Reports {
    using System.ComponentModel;

    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

    using Editor.Models;

    using Selsatia.Sollemex.Core.Contracts.Reports;

    using Properties;

    using Telerik.Reporting;

    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.Types;

    /// <summary>
    /// Report rendered per logic page through the Report Control; its data source is the object
    /// handed to GetLogicDiagramReport.
    /// </summary>
    public partial class LogicDiagramReport {
    }
}
