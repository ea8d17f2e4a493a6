/*
 * Picks, for one physical device, the controls that show its Knx, internal and device data points
 * from the supplied candidates. Each control comes from the one candidate that can show the device
 * and whose type name starts with the matching word. When none matches, an empty ContentControl is
 * used, so the properties are non-null until Dispose.
 */
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Ui.Interfaces.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace Selsatia.Sollemex.Core.Ui.ViewModel
{
    public class DataPointViewFetcher : IDataPointViewFetcher
    {
        public DataPointViewFetcher(IEnumerable<IDataPointViewCandidate> datapointViewCandidates,
                                    IPhysicalDeviceModel physicalDeviceModel)
        {
            // The source sequence is enumerated once here, and the list is shared by all three
            // lookups.
            IList<IDataPointViewCandidate> candidates = datapointViewCandidates.ToList();
            this.KnxDataPointControl = FetchControl(candidates, physicalDeviceModel, "Knx");
            this.InternalDataPointControl = FetchControl(candidates, physicalDeviceModel, "Internal");
            this.DeviceDataPointControl = FetchControl(candidates, physicalDeviceModel, "Device");
        }

        public Control KnxDataPointControl { get; private set; }

        public Control InternalDataPointControl { get; private set; }

        public Control DeviceDataPointControl { get; private set; }

        /// <summary>
        /// Only clears the references; the controls themselves are not disposed.
        /// </summary>
        public void Dispose()
        {
            this.KnxDataPointControl = null;
            this.InternalDataPointControl = null;
            this.DeviceDataPointControl = null;
        }

        private static Control FetchControl(IEnumerable<IDataPointViewCandidate> candidates,
                                            IPhysicalDeviceModel physicalDeviceModel,
                                            string identifier = null)
        {
            // Matching ignores case. SingleOrDefault throws InvalidOperationException when two
            // candidates match, for example two types whose names begin with Knx that both accept
            // the device. A null identifier, which the constructor never passes, accepts any
            // candidate that can show the device.
            IDataPointViewCandidate candidate = candidates.SingleOrDefault(
                c => c.CanShow(physicalDeviceModel) &&
                     (identifier == null ||
                      c.GetType().Name.StartsWith(identifier, StringComparison.InvariantCultureIgnoreCase)));

            return candidate != null ? candidate.Show(physicalDeviceModel) : new ContentControl();
        }
    }
}
