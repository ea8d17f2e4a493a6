/*
 * View model for the data point container, holding the aggregator built for the single device
 * model, a busy flag and the stored expanded state of the address tab. The constructor subscribes
 * to the device collection and tries to build the aggregator at once, and each later Add
 * notification tries again. The busy flag starts on, and only LoadDatapoints turns it off.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.DataPoints.Interfaces;
using Selsatia.Sollemex.Core.Interfaces.ViewModel;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces;
using Microsoft.Practices.Prism.Mvvm;
using Selsatia.Sollemex.Core.Interfaces;
using Selsatia.Sollemex.Core.Properties;

namespace Selsatia.Sollemex.Core.DataPoints.ViewModels
{
    public class DataPointContainerViewModel : BindableBase, IDataPointContainerViewModel, IWeakEventListenerHost
    {
        /// <summary>
        /// Key in the view settings repository. The address tab property reads and writes through
        /// it, so any instance sharing the repository sees the same value.
        /// </summary>
        private const string AddressTabExpandedSetting = "DataPointContainerView.AddressTab.Expanded";
        private readonly IViewSettingsRepository viewSettingsRepository;
        /// <summary>
        /// Factory taking the device and a header formatter that receives a text plus the current
        /// and maximum data point counts.
        /// </summary>
        private readonly Func<IDeviceModel, Func<string, int, int, string>, IDataPointAggregator> createDataPointAggregator;
        private readonly IAllDevicesCollectionProvider allDevicesProvider;
        private bool showBusyIndicator;
        private IDataPointAggregator dataPointAggregator;

        public DataPointContainerViewModel(
            IViewSettingsRepository viewSettingsRepository,
            Func<IDeviceModel, Func<string, int, int, string>, IDataPointAggregator> createDataPointAggregator,
            IAllDevicesCollectionProvider allDevicesProvider)
        {
            this.allDevicesProvider = allDevicesProvider;
            this.createDataPointAggregator = createDataPointAggregator;
            this.viewSettingsRepository = viewSettingsRepository;
            // Created before the symbiosis below, which receives this object as its host.
            SymbiontCollection = new WeakEventListenerCollection();
            ShowBusyIndicator = true;
            // This writes true to the repository on every construction, so a stored collapsed
            // state is replaced each time a view model is created.
            IsAddressTabExpanded = true;

            // Only Add notifications rebuild the aggregator; see HanldeDeviceCollectionChanged.
            new WeakCollectionChangedHandlerSymbiosisFactory()
                .Observe(allDevicesProvider.GetAllDevices())
                .OnChangeDo(HanldeDeviceCollectionChanged)
                .CreateSymbiosis(this);

            // Called after subscribing, so a device that is already present is picked up now.
            SetDataPointAggregator();
        }

        public string HelpChapter
        {
            get
            {
                return "main/Datapoints/DatapointsGeneral.htm#DatapointsMain";
            }
        }

        public WeakEventListenerCollection SymbiontCollection { get; private set; }

        public IDataPointAggregator DataPointAggregator
        {
            get
            {
                return dataPointAggregator;
            }
            private set
            {
                SetProperty(ref dataPointAggregator, value);
            }
        }

        public bool ShowBusyIndicator
        {
            get
            {
                return showBusyIndicator;
            }
            set
            {
                showBusyIndicator = value;
                // Change is raised on every assignment, even when the value is the same, unlike
                // SetProperty used by DataPointAggregator.
                RaisePropertyChanged(() => ShowBusyIndicator);
            }
        }

        public bool IsAddressTabExpanded
        {
            get
            {
                return viewSettingsRepository.Get<bool>(AddressTabExpandedSetting);
            }
            set
            {
                viewSettingsRepository.Set(AddressTabExpandedSetting, value);
                RaisePropertyChanged(() => IsAddressTabExpanded);
            }
        }

        public void LoadDatapoints()
        {
            // Only clears the busy flag; this method does nothing else.
            ShowBusyIndicator = false;
        }

        private void SetDataPointAggregator()
        {
            var allDevices = allDevicesProvider.GetAllDevices();
            var allSollemexDevices = allDevices.OfType<IDeviceModel>();
            // SingleOrDefault gives null when no IDeviceModel is present, which leaves the
            // aggregator as it was. It throws InvalidOperationException when there are two or
            // more.
            var device = allSollemexDevices.SingleOrDefault();

            if (device != null)
            {
                // With prefix P, suffix S, text X, 5 current and 100 maximum, the formatter gives
                // "P X 5/100 S".
                DataPointAggregator = createDataPointAggregator(device, (a, currentDataPointCount, maxDataPointCount) => string.Format("{0} {1} {2}/{3} {4}", Resource.DataPointContainerViewCountHeaderPrefix, a, currentDataPointCount, maxDataPointCount, Resource.DataPointContainerViewCountHeaderSuffix));
            }
        }

        private void HanldeDeviceCollectionChanged(NotifyCollectionChangedEventArgs collectionChangedEventArgs)
        {
            NotifyCollectionChangedAction collectionChangedAction = collectionChangedEventArgs.Action;
            // Remove, Replace, Move and Reset are ignored, so the aggregator stays set after its
            // device leaves the collection.
            switch (collectionChangedAction)
            {
                case NotifyCollectionChangedAction.Add:
                    {
                        SetDataPointAggregator();
                        break;
                    }
            }
        }
    }
}
