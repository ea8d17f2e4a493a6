using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Discovery;

namespace Selsatia.Sollemex.Core.Discovery.Handler
{
    /// <summary>
    /// Helper class to compare Discovered Device instances.
    /// </summary>
    public class DiscoveredDeviceModelEqualityComparer : IEqualityComparer<IDiscoveredDeviceModel>
    {
        /// <summary>
        /// Compares the given objects. 
        /// </summary>
        /// <param name="x">Device to compare.</param>
        /// <param name="y">Device to compare.</param>
        /// <returns>True on equal, false otherwise.</returns>
        public bool Equals(IDiscoveredDeviceModel x, IDiscoveredDeviceModel y)
        {
            // Each property is compared by calling Equals on x's value, so x's values must be
            // non-null. Health states are compared last.
            if (x.MacAddress.Equals(y.MacAddress) &&
                x.FirmwareVersion.Equals(y.FirmwareVersion) &&
                x.Address.Equals(y.Address) &&
                x.Uid.Equals(y.Uid) &&
                x.EntityName.Equals(y.EntityName) &&
                x.GdsApiUrl.Equals(y.GdsApiUrl) &&
                x.ServiceUrl.Equals(y.ServiceUrl) &&
                x.Type.Equals(y.Type) &&
                x.Uid.Equals(y.Uid) &&
                CompareHealthStates(x, y))
                return true;
            return false;
        }

        /// <summary>
        /// Returns the hashcode of the given instance.
        /// </summary>
        /// <param name="obj">Object to compute hashcode.</param>
        /// <returns>Returns the hash as integer.</returns>
        public int GetHashCode(IDiscoveredDeviceModel obj)
        {
            unchecked
            {
                int hash = 17;
                hash = hash * 31 + EqualityComparer<object>.Default.GetHashCode(obj.MacAddress);
                hash = hash * 31 + EqualityComparer<object>.Default.GetHashCode(obj.Uid);
                return hash;
            }
        }

        // compares the health states both devices have in common.
        // if there IS a difference on ANY boolean, then return false.
        private bool CompareHealthStates(IDiscoveredDeviceModel y, IDiscoveredDeviceModel x)
        {
            // Only keys present in both dictionaries are compared. A state held by one side only
            // is not a difference, so {A:true} and {A:true, B:false} count as equal.
            foreach (var element in y.HealthStates)
            {
                if (x.HealthStates.ContainsKey(element.Key))
                {
                    if (x.HealthStates.SingleOrDefault(me => me.Key == element.Key).Value != element.Value)
                        return false;
                }
            }

            return true;
        }
    }
}
