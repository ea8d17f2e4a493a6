/*
 * Shows the properties of one device data point in a sidebar. Setting Model resets the cached URN
 * and raises change notifications. The getters derive display strings: the URN comes from the URN
 * service and is cached per model. Default, min and max values go through a value converter. Type
 * names are localized, with raw fallbacks when no localized text exists. Whether the expert fields
 * are expanded is kept in the view settings repository under one fixed key, so it does not change
 * with the model.
 */
using System.Linq.Expressions;
using Selsatia.Sollemex.Core.Channels.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.DataPoints.Interfaces;
using Selsatia.Sollemex.Core.TypeConverter;
using Microsoft.Practices.Prism.ViewModel;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.DataPoints.ViewModels.DeviceDataPoints
{
    public class DeviceDataPointSidebarViewModel : NotificationObject, IDeviceDataPointSidebarViewModel
    {
        private readonly IViewSettingsRepository viewSettingsRepository;
        private readonly IDefinitionsUrnTransformer defintionsUrnTransformer;
        private readonly IDataPointUrnService dataPointUrnService;
        private readonly UiDatapointValueConverter uiDataPointValueConverter;

        private string urn;
        private IDeviceDataPointModel model;
        /// <summary>
        /// These three fields keep the last computed text, so when Model is null their getters
        /// return whatever was computed for an earlier model, or null if nothing was.
        /// </summary>
        private string dataPointType;

        private string valueType;
        private string subtype;

        public DeviceDataPointSidebarViewModel(
            IViewSettingsRepository viewSettingsRepository,
            IDefinitionsUrnTransformer defintionsUrnTransformer,
            IDataPointUrnService dataPointUrnService)
        {
            this.defintionsUrnTransformer = defintionsUrnTransformer;
            this.dataPointUrnService = dataPointUrnService;
            this.viewSettingsRepository = viewSettingsRepository;

            uiDataPointValueConverter = new UiDatapointValueConverter();
        }

        public string HelpChapter
        {
            get { return @"main/Datapoints/DatapointsProperties.htm#DatapointsProperties"; }
        }

        public IDeviceDataPointModel Model
        {
            get { return model; }
            // Clearing urn makes the next Urn read recompute it. Only Model, Urn and DataPointType
            // are announced here, not Id, DefaultValue, Min, Max, ValueType or Subtype.
            set
            {
                model = value;
                urn = null;
                RaisePropertyChanged(() => Model);
                RaisePropertyChanged(() => Urn);
                RaisePropertyChanged(() => DataPointType);
            }
        }

        /// <summary>
        /// Requires Model to be set, since it is dereferenced without a check.
        /// </summary>
        public IIdObject Id
        {
            get { return Model.Id; }
        }

        public string Urn
        {
            get
            {
                // Computed at most once per assigned model. If GetUrn returns null, the service is
                // asked again on the next read.
                if (urn == null && Model != null)
                {
                    urn = dataPointUrnService.GetUrn(model);
                }
                return urn;
            }
        }
        public string DefaultValue
        {
            get {
                if (Model == null)
                {
                    return string.Empty;
                }
                // The model is passed along with the value so the converter can format it for that
                // data point; Min and Max follow the same pattern.
                return uiDataPointValueConverter.ConvertToString(Model.DefaultValue, Model);
            }
        }

        public string Min {
            get
            {
                if (Model == null)
                {
                    return string.Empty;
                }
                return uiDataPointValueConverter.ConvertToString(Model.Min, Model);
            }
        }

        public string Max {
            get
            {
                if (Model == null)
                {
                    return string.Empty;
                }
                return uiDataPointValueConverter.ConvertToString(Model.Max, Model);
            }
        }

        public bool ExpertFieldsAreExpanded
        {
            // Contains is checked first so an unsaved setting reads as false rather than fetching
            // a missing key.
            get { return viewSettingsRepository.Contains("DeviceDataPointSidebarViewModel.ExpertFieldsAreExpanded") && viewSettingsRepository.Get<bool>("DeviceDataPointSidebarViewModel.ExpertFieldsAreExpanded"); }
            set { viewSettingsRepository.Set<bool>("DeviceDataPointSidebarViewModel.ExpertFieldsAreExpanded", value); }
        }

        public string DataPointType
        {
            get
            {
                if (Model != null)
                {
                    // Falls back to EntityName when localization yields null, unlike ValueType and
                    // Subtype, which fall back to their raw URN.
                    dataPointType = defintionsUrnTransformer.GetLocalizedValue(Model.DataPointTypeUrn) ?? Model.EntityName;
                }
                return dataPointType;
            }
        }

        public string ValueType
        {
            get
            {
                if (Model != null)
                {
                    // A null localized result leaves the raw ValueTypeUrn as the displayed text.
                    valueType = defintionsUrnTransformer.GetLocalizedValueType(Model.ValueTypeUrn) ?? Model.ValueTypeUrn;
                }
                return valueType;
            }
        }

        public string Subtype
        {
            get
            {
                if (Model != null)
                {
                    // A null localized result leaves the raw ValueSubTypeUrn as the displayed
                    // text.
                    subtype = defintionsUrnTransformer.GetLocalizedSubType(Model.ValueSubTypeUrn) ?? Model.ValueSubTypeUrn;
                }
                return subtype;
            }
        }
    }
}
