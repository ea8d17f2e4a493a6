/*
 * Builds an index from KNX group address to the devices and data points that use it. The
 * constructor walks every physical device and asks the channel provider for its data points. It
 * keeps those that are KNX data points and files each one under every group address it carries,
 * grouped by device. Afterwards the index is read by address through the indexer and ContainsKey.
 */
using System.Collections.Generic;

using log4net;

using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces.KnxImport;
using Selsatia.Sollemex.Universal.Logging;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.KnxImport
{
    public class KnxDataPointDictionary : IKnxDataPointDictionary
    {
        /// <summary>
        /// The shape is group address, then device, then the list of KNX data points that use that
        /// address on that device.
        /// </summary>
        private readonly IDictionary<ushort, IDictionary<IPhysicalDeviceModel, IList<IKnxDataPointModel>>> internalDictionary;

        public KnxDataPointDictionary(
            IKnxGaChannelProvider channelProvider,
            IDictionary<ushort, IDictionary<IPhysicalDeviceModel, IList<IKnxDataPointModel>>> dataPoints,
            IDevicesCollectionProvider allDevicesProvider)
        {
            try
            {
                // The passed dictionary is filled in place, so the caller's instance and this
                // index are the same object.
                this.internalDictionary = dataPoints;
                foreach (IPhysicalDeviceModel device in allDevicesProvider.GetAllPhysicalDevices())
                {
                    foreach (IDataPointModel dataPoint in channelProvider.GetDataPointCollection<IDataPointModel>(device))
                    {
                        IKnxDataPointModel knxDataPoint = dataPoint as IKnxDataPointModel;
                        if (knxDataPoint != null)
                        {
                            // A data point with several addresses is listed once under each of
                            // them, and no check stops the same point from being added twice to a
                            // list.
                            foreach (ushort address in knxDataPoint.GetAllGroupAddressValues())
                            {
                                IDictionary<IPhysicalDeviceModel, IList<IKnxDataPointModel>> devices;
                                if (!this.internalDictionary.TryGetValue(address, out devices))
                                {
                                    devices = new Dictionary<IPhysicalDeviceModel, IList<IKnxDataPointModel>>();
                                    this.internalDictionary.Add(address, devices);
                                }

                                IList<IKnxDataPointModel> datapoints;
                                if (!devices.TryGetValue(device, out datapoints))
                                {
                                    datapoints = new List<IKnxDataPointModel>();
                                    devices.Add(device, datapoints);
                                }

                                datapoints.Add(knxDataPoint);
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Any failure is only logged, so the object may be left holding only the entries
                // added before the failing point.
                Log.Error(ex.Message, ex);
            }
        }

        public IDictionary<IPhysicalDeviceModel, IList<IKnxDataPointModel>> this[ushort i]
        {
            get
            {
                // An unknown address fails in the same way as the passed dictionary's indexer, so
                // call ContainsKey first.
                return this.internalDictionary[i];
            }
        }

        public bool ContainsKey(ushort value)
        {
            return this.internalDictionary.ContainsKey(value);
        }

        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(KnxDataPointDictionary));
    }
}
