using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Reports;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Reports
{
    /// <summary>
    /// One entry of the scenes report. HasData and HasTriggerData treat a null or empty list as
    /// having no data. Without trigger points, the trigger label is the trigger text, a colon, a
    /// space and the no-trigger text. With trigger points, it ends at the colon and the points
    /// follow it.
    /// </summary>
    public class DeviceScenesReportDataSource
    {
        /// <summary>
        /// DataSource to output devicename in ReportHeader
        /// </summary>
        public string DeviceName
        {
            get;
            set;
        }

        /// <summary>
        /// DataSource to output entityname in ReportHeader
        /// </summary>
        public string EntityName
        {
            get;
            set;
        }

        /// <summary>
        /// DataSource to output logicalname in ReportHeader
        /// </summary>
        public string LogicalName
        {
            get;
            set;
        }

        /// <summary>
        /// DataSource to output SceneTrigger in Detailsection 
        /// </summary>
        public string ScenesTriggerText => HasTriggerData ? ReportingResource.ScenesTriggerText + ":" : ReportingResource.ScenesTriggerText + ": " + ReportingResource.ScenesNoTriggerText;

        /// <summary>
        /// DataSource to check if scenesreport contains data
        /// </summary>
        public bool HasData => Settings != null && Settings.Any();
        
        /// <summary>
        /// DataSource to check if scenesreport contains triggerdata
        /// </summary>
        public bool HasTriggerData => TriggerDatapoints != null && TriggerDatapoints.Any();

        /// <summary>
        /// DataSource to output scenedata in 1 cell
        /// </summary>
        public IList<IReportValueDataSource> TriggerDatapoints { get; } = new List<IReportValueDataSource>();

        /// <summary>
        /// DataSource to output scenedata in 4 cells in Detailsection (with listview) and in Subreport
        /// </summary>
        public IList<IGenericReportSource> Settings { get; } = new List<IGenericReportSource>();
    }
}
