/*
 * Timer entity model on GdsChannelModelBase that holds data point values plus validity, recurrence
 * and time-of-day settings. Both constructors create the empty observable DataPoints collection.
 * Its private setter keeps that one instance for the object's life. AddDataPoint wraps a data
 * point in an EntityReference inside a new DataPointValueModel. DeleteDataPoint removes the first
 * entry whose reference wraps that same data point.
 */
namespace Sollemex.GdsChannels.Timer.Models
{
    #region using

    using System;
    using System.Collections.ObjectModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;

    using Selsatia.Sollemex.ConfigurationServiceClient.Cache;
    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
    using Selsatia.Sollemex.ConfigurationServiceClient.Model;
    using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.DataPoints;

    using Sollemex.GdsChannels.Common;
    using Sollemex.GdsChannels.Common.Model;
    using Sollemex.GdsChannels.Properties;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

    #endregion

    public class TimerModel : GdsChannelModelBase
    {
        public TimerModel(IIdObject idObject)
            : base(idObject)
        {
            this.DataPoints = new ObservableCollection<DataPointValueModel>();
        }

        public TimerModel(
            string id,
            Uri uri,
            string author,
            DateTime created,
            DateTime lastModified)
            : base(id, uri, author, created, lastModified)
        {
            this.DataPoints = new ObservableCollection<DataPointValueModel>();
        }

        public ObservableCollection<DataPointValueModel> DataPoints { get; private set; }

        public ITimerValidity Validity { get; set; }

        public ITimeInterval Recurrence { get; set; }

        public ITimeOfDay TimerType { get; set; }

        #region Overrides of CommunicationObjectModelBase

        public override void DeleteDataPoint(IDataPointModel dataPoint)
        {
            // Entries with a null reference are skipped; only the first match is removed, so a
            // data point added twice leaves one copy behind.
            var toDelete = this.DataPoints.FirstOrDefault(dp => dp.DataPoint != null && dp.DataPoint.Object == dataPoint);
            if (toDelete != null)
            {
                this.DataPoints.Remove(toDelete);
            }
        }

        #endregion

        public void AddDataPoint(IDataPointModel newDataPoint)
        {
            if (newDataPoint == null)
            {
                // Null is rejected before wrapping; duplicates are not checked, so adding the same
                // data point twice creates two entries.
                throw new ArgumentNullException("newDataPoint");
            }

            this.DataPoints.Add(new DataPointValueModel { DataPoint = new EntityReference<IDataPointModel> { Object = newDataPoint } });
        }
    }
}
