/*
 * Wraps one device data point for display, selection, filtering and drag and drop. The constructor
 * checks that the physical and logical devices are the right kinds, stores the models and
 * services, and subscribes to the model's OperationFlags changes so that bindings on the forwarded
 * OperationFlags property refresh. Urn and DataPointType are fetched from services on first read
 * and then cached. Filtering searches the entity name and the localized data point type.
 * ShowSideBar asks navigation to show the side bar for this data point's Id.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

using Selsatia.Sollemex.Core.Channels.Interfaces;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Events;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.DataPoints.Interfaces;
using Selsatia.Sollemex.Core.DataPoints.ViewModels.DataPointWirings;
using Selsatia.Sollemex.Core.Interfaces.ViewModel;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using Selsatia.Sollemex.Universal.Mvvm;

using Microsoft.Practices.Prism.Events;

namespace Selsatia.Sollemex.Core.DataPoints.ViewModels.DeviceDataPoints
{
    public class DeviceDataPointViewModel : ViewModelBase, IDeviceDataPointViewModel
    {
        private readonly INavigationRequestPerformer navigationRequestPerformer;
        private readonly IDefinitionsUrnTransformer defintionUrnTransformer;
        private readonly IDataPointUrnService dataPointUrnService;
        private string dataPointType;
        private bool isSelected;
        private string urn;
        private string defaultValue;
        private string max;
        private string min;        

        public DeviceDataPointViewModel(
            IDeviceModel physicalDeviceModel, 
            IDeviceModel logicalDeviceModel, 
            IChannelModel channelModel, 
            IDeviceDataPointModel dataPointInfo,
            INavigationRequestPerformer navigationRequestPerformer, 
			IDefinitionsUrnTransformer defintionUrnTransformer, 
			ISelectionProvider<IDeviceDataPointViewModel> selectionProvider, 
            IDataPointUrnService dataPointUrnService,
            IEventAggregator eventAggregator)
        {
            // The physical argument must report IsPhysicalDevice as true and the logical one as
            // false. Either check throws ArgumentException before any field is assigned.
            if (!physicalDeviceModel.IsPhysicalDevice)
            {
                throw new ArgumentException(string.Format("The physical device {0} is not a physical device", physicalDeviceModel.EntityName));
            }

            if (logicalDeviceModel.IsPhysicalDevice)
            {
                throw new ArgumentException(string.Format("The logical device {0} is not a logical device", logicalDeviceModel.EntityName));
            }

			this.defintionUrnTransformer = defintionUrnTransformer;
            this.dataPointUrnService = dataPointUrnService;
			// SelectionProvider also has a public setter, so it can be replaced later.
			// DragDropMessage reads it on every call.
			this.SelectionProvider = selectionProvider;

            this.navigationRequestPerformer = navigationRequestPerformer;
            this.PhysicalDeviceModel = physicalDeviceModel;
            this.LogicalDeviceModel = logicalDeviceModel;
            this.ChannelModel = channelModel;            
            this.DataPointModel = dataPointInfo;
            // Model and DataPointModel hold the same instance. Model exposes it through the
            // narrower IDataPointModel type that the interface members use.
            Model = dataPointInfo;

            var dataPointInfoModel = Model;
            // The subscription token is handed to RegisterToken. The handler re-raises
            // OperationFlags because that property only forwards Model.OperationFlags and would
            // otherwise never notify.
            RegisterToken(dataPointInfoModel.AddPropertyChangeHandler(OnOperationFlagsChanged, () => this.Model.OperationFlags, null));
            EventAggregatorInstance = eventAggregator;
        }

        public IDeviceModel PhysicalDeviceModel
        {
            get;
            private set;
        }

        public IDeviceModel LogicalDeviceModel
        {
            get;
            private set;
        }

        public IChannelModel ChannelModel
        {
            get;
            private set;
        }        

        /// <summary>
        /// This explicit interface version returns text and turns a null default into an empty
        /// string, unlike the public DefaultValue, which falls back to Model.Min. Its setter raises
        /// no change notification.
        /// </summary>
        string IDataPointViewModel.DefaultValue
        {
            get 
            { 
                return 
                    Model.DefaultValue == null ? 
                    string.Empty : 
                    Model.DefaultValue.ToString(); 
            }
            set { Model.DefaultValue = value; }
        }

        public string Max
        {
            get { return max; }
        }

        public string Min
        {
            get { return min; }
        }

        public string DefaultValueHintText
        {
            get;
            private set;
        }

        public IDeviceDataPointModel DataPointModel
        {
            get;
            private set;
        }

        public IIdObject Id
        {
            get { return DataPointModel.Id; }
        }

        public string DisplayName
        {
            get { return DataPointModel.EntityName; }
        }

        public IDataPointModel Model
        {
            get;

            private set;
        }

        public IOperationFlags OperationFlags { get { return Model.OperationFlags; } }
        
        public IEventAggregator EventAggregatorInstance
        {
            get;
            private set;
        }

        public string InputOutputName
        {
            get { return DataPointModel.EntityName; }
        }

        public string Tooltip
        {
            get { return Model.EntityName; }
        }

        public string Urn
        {
            get 
            {
                // The result is cached in urn, but a null or empty result is not. In that case the
                // service is asked again on the next read.
                if (string.IsNullOrEmpty(this.urn))
                {
                    this.urn = this.dataPointUrnService.GetUrn(Model);
                }

                return this.urn;
            }
        }

        public string ValueTypeUrn
        {
            get
            {
                return DataPointModel.ValueTypeUrn;
            }
        }

        public string DataPointTypeUrn
        {
            get
            {
                return DataPointModel.DataPointTypeUrn;
            }
        }

        public object DefaultValue
        {
            get 
            {
                // If Model.DefaultValue is null and Model.Min is 0, this returns 0. The fallback
                // is only reported and is never written back to the model.
                return Model.DefaultValue ?? Model.Min; 
            }
            
            set
            {
                Model.DefaultValue = value;
                RaisePropertyChanged(() => this.DefaultValue);
            }
        }        

        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                // Setting the current value returns early, so listeners only hear about real
                // changes.
                if (value.Equals(isSelected))
                {
                    return;
                }

                this.isSelected = value;
                RaisePropertyChanged(() => IsSelected);
            }
        }

        public string DataPointType
        {
            get
            {
                // The value is computed once and kept, so a later change to DataPointTypeUrn is
                // not picked up. If the transformer has no localized value, the entity name is
                // used instead.
                if (dataPointType == null)
                {
                    dataPointType = defintionUrnTransformer.GetLocalizedValue(DataPointModel.DataPointTypeUrn)
                                    ?? DataPointModel.EntityName;
                }

                return dataPointType;
            }            
        }

        public IDragDropInfo SelectionProvider { get; set; }

        public string DragDropMessage
        {
            get
            {
                // When the provider is the typed selection provider, it builds the message from
                // this item and labels each model by its entity name. The lambda casts each model
                // to IDeviceDataPointViewModel. Any other provider supplies its own message.
                var messageBuilder = SelectionProvider as ISelectionProvider<IDeviceDataPointViewModel>;
                if (messageBuilder != null)
                {
                    return messageBuilder.BuildDragDropMessage(this, (model) => { return ((IDeviceDataPointViewModel)model).DataPointModel.EntityName; });
                }

                return SelectionProvider.DragDropMessage;
            }
        }

        public ISerializable CreateTransferObject()
        {
            // The transfer object carries only the Id and the runtime type name, not the model.
            // The receiver must resolve the data point from those two values.
            return new DragDropTransferObjects.SerializedServiceObject(this.Id, this.GetType().Name);
        }

        public bool Matches(string filterString)
        {
            // A null or empty filter matches every item.
            if (string.IsNullOrEmpty(filterString))
            {
                return true;
            }

            return this.DataPointModel.EntityName.IndexOf(filterString, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        public bool MatchesAdvanced(string filterString)
        {
            // For example, the filter "temp" matches a name like "RoomTemp" or a localized type
            // containing "Temperature", ignoring case. An empty filter returns true inside
            // Matches, so DataPointType is not read.
            return Matches(filterString) || this.DataPointType.IndexOf(filterString, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        public void ShowSideBar()
        {
            // The view name, the region name and this data point's Id select what is shown.
            navigationRequestPerformer.PerformNavigation("DeviceDataPointSidebarView", "DataPointsSideBarRegion", this.DataPointModel.Id, true);
        }

        private void OnOperationFlagsChanged(object sender, PropertyChangedEventArgs e)
        {
            // The sender and arguments are ignored. Any flags change on the model becomes a single
            // OperationFlags notification.
            RaisePropertyChanged(() => this.OperationFlags);
        }
    }    
}
