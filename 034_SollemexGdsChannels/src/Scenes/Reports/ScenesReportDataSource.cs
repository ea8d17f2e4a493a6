/*
 * Turns the scene sets held by the GDS channel repository into report rows and supplies the
 * localised header texts for that report. The component context is fetched from the service
 * locator at construction. SceneInformation resolves a repository from it and yields rows lazily.
 * Each scene set produces a header row carrying the set, device, channel and trigger names plus
 * its first data point, followed by one row for each further data point. A scene set whose device
 * or channel cannot be found is logged and skipped.
 */
using System.Linq;

namespace Sollemex.GdsChannels.Scenes.Reports
{
    using System.Collections.Generic;

    using Autofac;

    using Selsatia.Sollemex.Core.Contracts.Reports;
    using Selsatia.Sollemex.Universal.Logging;

    using Sollemex.GdsChannels.Scenes.Models;
    using Sollemex.GdsChannels.Properties;

    using log4net;
    using Microsoft.Practices.ServiceLocation;
    using Common;
    using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;
    using INamedEntity = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.INamedEntity;
    
    /// <summary>
    /// Scenes report data source.
    /// </summary>
    public class ScenesReportDataSource : IScenesReportDataSource
    {
        
        #region Static Fields
        /// <summary>
        /// Shared by all instances and used only to warn about scene sets that point at unknown
        /// devices or channels.
        /// </summary>
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ScenesReportDataSource));
        #endregion

        #region Fields
        private readonly IComponentContext componentContext;
        #endregion

        #region Constructors
        /// <summary>
        /// Initialises a new instance of the <see cref="ScenesReportDataSource"/> class.
        /// </summary>
        public ScenesReportDataSource()
        {
            // Fetched once per instance, so the service locator must already be configured when
            // this class is created.
            this.componentContext = ServiceLocator.Current.GetInstance<IComponentContext>();
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets the report header.
        /// </summary>
        public string ReportHeader
        {
            get
            {
                return Resources.ScenesReportHeader;
            }
        }

        /// <summary>
        /// Gets the bookmark for the report.
        /// </summary>
        public string Bookmark
        {
            get
            {
                // The bookmark is the header text itself, so changing the header resource changes
                // the bookmark too.
                return this.ReportHeader;
            }
        }

        /// <summary>
        /// Gets the rowheader "Scene Set".
        /// </summary>
        public string RowHeaderSceneSet
        {
            get
            {
                return Resources.ReportHeaderSceneSetName;
            }
        }

        /// <summary>
        /// Gets the header "Device".
        /// </summary>
        public string RowHeaderDevice
        {
            get
            {
                return Resources.ReportHeaderDevice;
            }
        }

        /// <summary>
        /// Gets the header "Channel".
        /// </summary>
        public string RowHeaderChannel
        {
            get
            {
                return Resources.ReportHeaderChannel;
            }
        }

        /// <summary>
        /// Gets the header "Trigger".
        /// </summary>
        public string RowHeaderTrigger
        {
            get
            {
                return Resources.ReportHeaderTriggerDataPoint;
            }
        }

        /// <summary>
        /// Gets the row "Data Points".
        /// </summary>
        public string RowHeaderDataPoints
        {
            get
            {
                return Resources.ReportHeaderDataPoints;
            }
        }

        /// <summary>
        /// Gets the scene set information.
        /// </summary>
        /// <value>
        /// The scene set information.
        /// </value>
        public IEnumerable<SceneReportRow> SceneInformation
        {
            get
            {
                // As this is an iterator, the repository is resolved only when enumeration starts.
                // It is disposed when enumeration ends or the enumerator is disposed, and every
                // new enumeration resolves it again.
                using (var repository = this.componentContext.Resolve<IGdsChannelRepositoryService>())
                {
                    var deviceModels = repository.RetrieveSceneSets();
                    foreach (var sceneSetModel in deviceModels)
                    {
                        // Device models are fetched again for each scene set. SingleOrDefault
                        // throws if more than one device has the matching Id.
                        var device = repository.RetrieveDeviceModels().SingleOrDefault(d => ((IServiceObject)d).Id.Id.Equals(sceneSetModel.DeviceId));
                        if (device == null)
                        {
                            Log.Warn(string.Format("Reporting: Illegal device '{0}' in scene set '{1}'", sceneSetModel.DeviceId, sceneSetModel.Id));
                            continue;
                        }

                        // Throws if two channels of the device share the identifier.
                        var channel = repository.GetSceneSetChannels(device).SingleOrDefault(c => c.Id.Id.Equals(sceneSetModel.ChannelIdentifier));
                        if (channel == null)
                        {
                            Log.Warn(string.Format("Reporting: Illegal channel '{0}' in scene set '{1}'", sceneSetModel.ChannelIdentifier, sceneSetModel.Id));
                            continue;
                        }

                        // When the scene set has no trigger object, the trigger cell gets an empty
                        // string rather than null.
                        string triggerName = string.Empty;
                        if (sceneSetModel.TriggerDataPoint.Object != null)
                        {
                            triggerName = sceneSetModel.TriggerDataPoint.Object.EntityName;
                        }

                        // Materialised so the names can be read twice: once for the first name and
                        // once for the rest. With data points A, B and C, this gives a header row
                        // holding A, then rows for B and C. With none, only a header row is
                        // produced, with a null data point name.
                        var dataPointNamesList = sceneSetModel.DataPoints.Select(d => d.Object.EntityName).ToList();
                        var headerRow = new SceneReportRow(dataPointNamesList.FirstOrDefault(), sceneSetModel.Name, ((INamedEntity)device).EntityName, channel.EntityName, triggerName);
                        yield return headerRow;

                        foreach (var dpName in dataPointNamesList.Skip(1))
                        {
                            // The other columns are null so that continuation rows show only the
                            // data point name beneath their header row.
                            var valueRow = new SceneReportRow(dpName, null, null, null, null);
                            yield return valueRow;
                        }
                    }
                }
            }
        }
        #endregion
    }
}
