/*
 * Holds the shared state and update logic for one row of alarm diagnostics. A derived class
 * supplies the model, calls InitLocationAndSecurityArea, fills DataPoints through GetDataPoints,
 * and then calls InitDataPointInformation. After that, any change to the monitored values of the
 * signal-quality or low-battery data point refreshes both displayed values and the timestamp.
 * Changes to the associated location collection, the location's name or the location's security
 * areas update the location texts and the security area icon through collection and property
 * observers registered on this instance.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Autofac;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Properties;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Universal.Types;
using Action = System.Action;

namespace Selsatia.Sollemex.Modules.AlarmSystem.ViewModel
{
    public abstract class AlarmDiagnosticsItemViewModel : NotifyBindableBase, IAlarmDiagnosticsItemViewModel
    {
        private static readonly string DataPointNameSignal = "Signal-Quality";
        private static readonly string DataPointNameBattery = "Low-Battery";
        /// <summary>
        /// GetDataPoints keeps only data points whose logical name is in this list, so these two
        /// are the only points monitored.
        /// </summary>
        private static readonly string[] DataPointFilter =
        {
            DataPointNameSignal,
            DataPointNameBattery
        };

        private readonly IRepositoryFactory repositoryFactory;
        private readonly IZoneService zoneService;
        /// <summary>
        /// Holds the single associated location, or null. InitSecurityArea reads it to decide
        /// whether to look up zones.
        /// </summary>
        private ILocationModel locationModel;
        private ISecurityAreaModel securityAreaModel;
        private IObservableCollection<ILocationModel> associatedLocations;
        private IObservableCollection<ISecurityAreaModel> locationsSecurityAreaModels;

        #region Representation Properties
        public string Type { get; protected set; }
        public string HardwareId { get; protected set; }
        public string Name
        {
            get { return Get<string>(); }
            protected set { Set(value); }
        }

        public string Icon { get; protected set; }
        public string Signal
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public string Battery
        {
            get { return Get<string>(); }
            protected set { Set(value); }
        }

        public string TimeStamp
        {
            get { return Get<string>(); }
            protected set { Set(value); }
        }

        public string SecurityAreaIconId
        {
            get { return Get<string>(); }
            protected set { Set(value); }
        }

        public string LocationName
        {
            get { return Get<string>(); }
            protected set { Set(value); }
        }

        public IEnumerable<string> LocationNamesRepresentation
        {
            get { return Get<IEnumerable<string>>(); }
            protected set { Set(value); }
        }

        public bool IsSignalHighlighted
        {
            get { return Get<bool>(); }
            protected set { Set(value); }
        }

        public bool IsBatteryHighlighted
        {
            get { return Get<bool>(); }
            protected set { Set(value); }
        }
        #endregion



        public IEnumerable<IDataPointModel> DataPoints { get; protected set; }

        /// <summary>
        /// When true, monitored value changes are ignored and the displayed values keep their last
        /// state.
        /// </summary>
        public bool MonitoringDisabled { get; set; }

        public IIdObject Id { get; protected set; }

        protected ISetCategoryAndTypeService SetCategoryAndTypeService { get; }

        protected AlarmDiagnosticsItemViewModel(IRepositoryFactory repositoryFactory, IZoneService zoneService, ISetCategoryAndTypeService setCategoryAndTypeService)
        {
            this.repositoryFactory = repositoryFactory;
            this.zoneService = zoneService;
            SetCategoryAndTypeService = setCategoryAndTypeService;
        }

        /// <summary>
        /// Resets the signal, battery and timestamp texts to empty and removes both highlights.
        /// </summary>
        public void ClearValues()
        {
            Signal = Battery = TimeStamp = string.Empty;
            IsSignalHighlighted = IsBatteryHighlighted = false;
        }

        /// <summary>
        /// Highlight is decided from the raw value, while the text is the mapped form. For example,
        /// "1" is highlighted and shown as its mapped text, or as "1" if it has no mapping.
        /// </summary>
        public void SetSignalQualityProperties(string dataPointValue)
        {
            IsSignalHighlighted = ShouldHighlightSignal(dataPointValue);
            Signal = GetMappedSignalValue(dataPointValue);
        }

        protected void InitLocationAndSecurityArea(IServiceObject serviceObject)
        {
            InitLocation(serviceObject);
            InitSecurityArea();
        }

        /// <summary>
        /// With no channel, returns an empty list, so later lookups by logical name find nothing.
        /// Otherwise it reads the channel's device data points from a new repository and filters
        /// them by logical name.
        /// </summary>
        protected IEnumerable<IDataPointModel> GetDataPoints(IChannelModel channelModel)
        {
            if (channelModel == null)
            {
                return new List<IDataPointModel>();
            }

            using (var repository = repositoryFactory.CreateRepository())
            {
                return repository
                    .GetChildCollection<IDeviceDataPointModel>(channelModel, QualifiedName.DeviceDataPoints)
                    .Where(dataPoint => DataPointFilter.Contains(dataPoint.LogicalName));
            }
        }
 
        protected abstract void UpdateLocationRepresentation();

        protected void InitDataPointInformation()
        {
            RegisterForDataPointMonitoringValues(DataPointNameSignal);
            RegisterForDataPointMonitoringValues(DataPointNameBattery);
        }

        /// <summary>
        /// Reads the locations linked through the alarm component association and registers an
        /// observer on the returned collection. A change re-selects the location and rebuilds the
        /// security area. SingleOrDefault yields null for zero locations and throws for more than
        /// one.
        /// </summary>
        private void InitLocation(IServiceObject serviceObject)
        {
            using (var repository = repositoryFactory.CreateRepository())
            {
                associatedLocations = repository.GetAssociatedEntities<ILocationModel>(serviceObject, QualifiedName.AlarmComponent);
                new CollectionObserverFactory()
                    .Observe(associatedLocations)
                    .OnChangeDo(OnLocationsChanged)
                    .Register(this);
                SetLocation(associatedLocations.SingleOrDefault());
            }
        }

        private void OnLocationsChanged(NotifyCollectionChangedEventArgs obj)
        {
            SetLocation(associatedLocations.SingleOrDefault());
            InitSecurityArea();
        }    

        /// <summary>
        /// For a non-null location, a rename triggers UpdateLocationRepresentation. A null location
        /// registers nothing.
        /// </summary>
        private void SetLocation(ILocationModel location)
        {
            locationModel = location;
            if (locationModel != null)
            {
                PropertyObserverFactory.CreateStatic(locationModel, () => locationModel.EntityName, _ => UpdateLocation(), true).Register(this);
            }
        }

        private void UpdateLocation()
        {
            UpdateLocationRepresentation();
        }
        /// <summary>
        /// Without a location, the security area and its icon id are cleared. Otherwise the
        /// location's zones are fetched and observed, and the single zone, or null, becomes the
        /// security area.
        /// </summary>
        private void InitSecurityArea()
        {
            if (locationModel == null)
            {
                SetSecurityArea(null);
            }
            else
            {
                locationsSecurityAreaModels = zoneService.GetAssociatedZones<ISecurityAreaModel>(locationModel);
                new CollectionObserverFactory()
                    .Observe(locationsSecurityAreaModels)
                    .OnChangeDo(OnSecurityAreaChanged)
                    .Register(this);

                SetSecurityArea(locationsSecurityAreaModels.SingleOrDefault());
            }
        }

        private void OnSecurityAreaChanged(NotifyCollectionChangedEventArgs obj)
        {
            SetSecurityArea(locationsSecurityAreaModels.SingleOrDefault());
        }

        private void SetSecurityArea(ISecurityAreaModel securityArea)
        {
            securityAreaModel = securityArea;
            SecurityAreaIconId = securityAreaModel?.IconId;
        }

        /// <summary>
        /// Signal must be set before battery, because SetBatteryProperties compares the new Signal
        /// text. A missing data point or value is passed on as "-". The timestamp uses the local
        /// time in the current culture's default format.
        /// </summary>
        private void SetValueProperties()
        {
            if (!MonitoringDisabled)
            {
                SetDataPointProperty(SetSignalQualityProperties, DataPointNameSignal);
                SetDataPointProperty(SetBatteryProperties, DataPointNameBattery);
                TimeStamp = DateTime.Now.ToString();
            }
        }

        /// <summary>
        /// If the signal shows the mapped text for "99" or "0", the battery reading is replaced by
        /// the unknown text without highlight. Otherwise the battery value is mapped and
        /// highlighted when it is "1".
        /// </summary>
        private void SetBatteryProperties(string dataPointValue)
        {
            if (Signal.Equals(DiagnosticResultRepresentationHelper.SignalQualityRepresentation["99"]) || Signal.Equals(DiagnosticResultRepresentationHelper.SignalQualityRepresentation["0"]))
            {
                Battery = Properties.Resources.AlarmDiagnosticsBatteryUnknown;
                IsBatteryHighlighted = false;
            }
            else
            {
                IsBatteryHighlighted = ShouldHighlightBattery(dataPointValue);
                Battery = GetMappedBatteryValue(dataPointValue);
            }
        }

        /// <summary>
        /// Only "0" and "1" are highlighted; "-" and all other values are not.
        /// </summary>
        private bool ShouldHighlightSignal(string dataPointValue)
        {
            return dataPointValue.Equals("0") || dataPointValue.Equals("1");
        }

        private bool ShouldHighlightBattery(string dataPointValue)
        {
            return dataPointValue.Equals("1");
        }

        /// <summary>
        /// Values without a mapping, such as "-" unless mapped, are shown unchanged.
        /// </summary>
        private string GetMappedSignalValue(string dataPointValue)
        {
            return DiagnosticResultRepresentationHelper.SignalQualityRepresentation.TryGetValue(dataPointValue, out var signalQuality) ? signalQuality : dataPointValue;

        }

        private string GetMappedBatteryValue(string dataPointValue)
        {
            return DiagnosticResultRepresentationHelper.LowBatteryRepresentation.TryGetValue(dataPointValue, out var lowBatteryValue) ? lowBatteryValue : dataPointValue;
        }

        /// <summary>
        /// Registers one observer per data point name. Both observers call SetValueProperties, so a
        /// change on either point refreshes both displays.
        /// </summary>
        private void RegisterForDataPointMonitoringValues(string dataPointName)
        {
            var dataPoint = GetDataPointByLogicalName(dataPointName);
            PropertyObserverFactory.CreateStatic(dataPoint, () => dataPoint.MonitorValues, _ => SetValueProperties()).Register(this);
        }

        private void SetDataPointProperty(Action<string> propertySetter, string dataPointName)
        {
            var dataPoint = GetDataPointByLogicalName(dataPointName);
            propertySetter(dataPoint?.MonitorValues?.NewValue ?? "-");
        }

        /// <summary>
        /// SingleOrDefault returns null when the name is absent and throws when two data points
        /// share it.
        /// </summary>
        private IDataPointModel GetDataPointByLogicalName(string dataPointName)
        {
            return DataPoints.SingleOrDefault(dataPoint => dataPoint.LogicalName.Equals(dataPointName));
        }
    }
}
