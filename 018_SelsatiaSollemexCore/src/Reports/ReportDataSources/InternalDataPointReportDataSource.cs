/*
 * Lists, for a report, each internal data point of the physical devices that at least one
 * controller reports as in use, each wrapped as a ReportedInternalDataPoint carrying a localized
 * value type. Services come from the global service locator's Autofac container each time
 * UsedDataPoints is enumerated. The other properties return fixed localized captions.
 */
using System.Collections.Generic;
using System.Linq;

using Autofac;

using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Interfaces.DataPoints;
using Selsatia.Sollemex.Core.Interfaces.Model;
using Selsatia.Sollemex.Core.Interfaces.Reports;
using Selsatia.Sollemex.Resources;

using Microsoft.Practices.ServiceLocation;

namespace Selsatia.Sollemex.Core.Reports.ReportDataSources
{
    public class InternalDataPointReportDataSource : IInternalDataPointReportDataSource
    {
        public IEnumerable<ReportedInternalDataPoint> UsedDataPoints 
        {
            get
            {
                // Because the getter is an iterator block, these resolutions run at the first
                // MoveNext of each enumeration, not when the property is read.
                var container = ServiceLocator.Current.GetInstance<IComponentContext>();
                var internalChannelProvider = container.Resolve<IInternalChannelProvider>();
                var allDeviceCollectionProvider = container.Resolve<IAllDevicesCollectionProvider>();
                // ToList evaluates the controller users once, so the Any check below walks a list
                // for every data point.
                var usedByControllersCollection = container.Resolve<IEnumerable<IUsedByController<IDataPointModel>>>().ToList();
                var definitionsUrnTransformer = container.Resolve<IDefinitionsUrnTransformer>();

                var usedDataPoints =  new List<IInternalDataPointModel>();
                // OfType drops any device that is not an IPhysicalDeviceModel.
                foreach (var device in allDeviceCollectionProvider.GetAllPhysicalDevices().OfType<IPhysicalDeviceModel>())
                    foreach (IInternalDataPointModel dataPointModel in internalChannelProvider.GetDataPointCollection<IInternalDataPointModel>(device).Where(m => !usedDataPoints.Contains(m)))
                        if (usedByControllersCollection.Any(c => c.GetNavigationInformation(dataPointModel).GetState()))
                        {
                            // Recording the point lets the Where filter on later devices skip it,
                            // so a data point reached through two devices is reported once. Points
                            // that fail the controller check are not recorded and are checked
                            // again if met again.
                            usedDataPoints.Add(dataPointModel);
                            // Each point is yielded as soon as it passes, so a consumer receives
                            // results device by device.
                            yield return new ReportedInternalDataPoint(dataPointModel, definitionsUrnTransformer);
                        }
            }
        }

        public string ValueType
        {
            get { return Resources.Resources.ReportingValueType; }
        }

        public string Name
        {
            get { return Resources.Resources.ReportingName; }
        }

        public string ReportHeader
        {
            get { return Resources.Resources.InternalDataPointReportHeader; }
        }

        public string Bookmark
        {
            // The bookmark reuses the header text.
            get { return ReportHeader; }
        }
    }
}
