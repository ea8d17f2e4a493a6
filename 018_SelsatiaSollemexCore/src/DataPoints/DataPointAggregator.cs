/*
 * Sums the data point counts that a set of channel providers hold for one device model, and
 * compares that total with the device's allowed maximum. The constructor stores its inputs and
 * runs Initialze. Initialze collects one data point collection per provider, computes the first
 * total, and then subscribes to those collections and to the device's name and capability. A
 * change to any observed collection recomputes the whole total, and that raises
 * DataPointInformation again. A name or capability change only raises the derived properties.
 */
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Interfaces;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces;
using Microsoft.Practices.Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selsatia.Sollemex.Core.DataPoints
{
    public class DataPointAggregator : BindableBase, IWeakEventListenerHost, IDataPointAggregator
    {
        private readonly IEnumerable<IChannelProvider> channelProviderCollection;

        private readonly IDeviceModel deviceModel;

        /// <summary>
        /// Optional formatter that gets the device entity name, the current count and the maximum.
        /// When it is null, DataPointInformation returns a fixed text.
        /// </summary>
        private readonly Func<string, int, int, string> stringRepresentation;

        private int currentAmountOfDataPoints;

        /// <summary>
        /// Filled once during construction. Every recount reads the current Count of these
        /// collections.
        /// </summary>
        private IEnumerable<IServiceObjectReadOnlyCollection> dataPointCollection;

        public DataPointAggregator(IEnumerable<IChannelProvider> channelProviderCollection, IDeviceModel deviceModel, Func<string, int, int, string> stringRepresentation = null)
        {
            this.deviceModel = deviceModel;
            this.stringRepresentation = stringRepresentation;
            this.SymbiontCollection = new WeakEventListenerCollection();
            this.channelProviderCollection = channelProviderCollection;
            // Must run last, because it reads channelProviderCollection and deviceModel, which are
            // assigned above.
            this.Initialze();
        }
        #region properties
        public int CurrentAmountOfDataPoints
        {
            get
            {
                return this.currentAmountOfDataPoints;
            }

            private set
            {
                this.SetProperty(ref this.currentAmountOfDataPoints, value);
                // Raised on every set, even when SetProperty found the value unchanged, because
                // the formatted text depends on the count.
                this.RaisePropertyChanged(() => this.DataPointInformation);
            }
        }

        public WeakEventListenerCollection SymbiontCollection { get; private set; }

        public string DataPointInformation
        {
            get
            {
                if (this.stringRepresentation == null)
                {
                    return "no string representation given";
                }
                return this.stringRepresentation(this.Device.EntityName, this.CurrentAmountOfDataPoints, this.MaxDataPoints);
            }
        }

        public int MaxDataPoints
        {
            get
            {
                // Without a device the maximum is 0, so any count of 0 or more counts as reached.
                if (this.deviceModel == null)
                {
                    return 0;
                }
                return this.deviceModel.MaximumAllowedDataPoints;
            }
        }

        public bool MaximumAllowedAmountOfDataPointsReached
        {
            get
            {
                // With a maximum of 100 and a count of 100, this is true.
                return this.CurrentAmountOfDataPoints >= this.MaxDataPoints;
            }
        }

        internal IDeviceModel Device => deviceModel;

        #endregion

        public int GetRemainingDataPointCount()
        {
            // Goes negative when the count exceeds the maximum. For example, a maximum of 50 and a
            // count of 60 gives -10.
            return this.MaxDataPoints - this.CurrentAmountOfDataPoints;
        }

        public bool CanAddAmountOfDataPoints(int count)
        {
            // Requesting exactly the remaining amount is allowed: 5 requested with 5 remaining
            // gives true.
            return count <= this.GetRemainingDataPointCount();
        }

        #region private methods

        private void Initialze()
        {
            this.AddDataPointCollectionsFromChannels();
            this.SetCurrentAmountOfDataPoints();
            this.ObserveDataPointCollections();
            this.ObserveDeviceName();
            this.ObserveCapabilities();
        }

        private void AddDataPointCollectionsFromChannels()
        {
            // ToList calls GetDataPointCollection once per provider here, so later recounts do not
            // call the providers again.
            this.dataPointCollection = this.channelProviderCollection.Select(cp => cp.GetDataPointCollection(this.deviceModel)).ToList();
        }

        private void SetCurrentAmountOfDataPoints()
        {
            // Aggregate without a seed needs at least one provider; with an empty sequence it
            // throws. Collections of 3 and 5 items give 8.
            this.CurrentAmountOfDataPoints = this.dataPointCollection.Select(collection => collection.Count()).Aggregate((count1, count2) => count1 + count2);
        }

        private void ObserveDataPointCollections()
        {
            foreach (var channel in this.channelProviderCollection)
            {
                // The collection is fetched from the provider again here for observation. Every
                // change triggers a full recount rather than an adjustment by the changed items.
                new WeakCollectionChangedHandlerSymbiosisFactory()
                    .Observe(channel.GetDataPointCollection(this.deviceModel))
                    .OnChangeDo(_ => this.SetCurrentAmountOfDataPoints())
                    .CreateSymbiosis(this);
            }
        }

        private void ObserveDeviceName()
        {
            PropertyObserverFactory
                .CreateStatic(
                    this.deviceModel,
                    () =>
                    this.deviceModel.EntityName,
                    _ => this.RaisePropertyChanged(() => this.DataPointInformation))
                .Register(this);
        }

        private void ObserveCapabilities()
        {
            // A capability change re-raises MaxDataPoints and DataPointInformation, so bindings
            // re-read the device's maximum.
            PropertyObserverFactory
               .CreateStatic(
                   this.deviceModel,
                   () =>
                   this.deviceModel.Capability,
                   _ =>
                   {
                       this.RaisePropertyChanged(() => this.DataPointInformation);
                       this.RaisePropertyChanged(() => this.MaxDataPoints);
                   })
               .Register(this);
        }

        #endregion
    }
}
