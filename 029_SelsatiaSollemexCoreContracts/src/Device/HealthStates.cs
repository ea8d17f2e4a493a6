/*
 * Maps health-state names to flags and adds a one-way equality check, a compact string form and an
 * overall health verdict that looks at two specific keys.
 */
namespace Selsatia.Sollemex.Core.Contracts.Device
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    using Selsatia.Sollemex.Universal.Extensions;

    public class HealthStates : Dictionary<string, bool>, IHealthStates
    {
        /// <summary>
        /// The check is one-directional: every key of this instance must exist in other with the
        /// same value, but extra keys in other are ignored. So {A=true} equals {A=true, B=false},
        /// but not the reverse, and an empty instance equals any non-null one.
        /// </summary>
        public bool Equals(IHealthStates other)
        {
            if (other == null)
            {
                return false;
            }

            bool isEqual = true;
            foreach (var healthState in this)
            {
                if (!other.ContainsKey(healthState.Key))
                {
                    isEqual = false;
                    break;
                }

                if (other[healthState.Key] != this[healthState.Key])
                {
                    isEqual = false; 
                    break;
                }
            }

            return isEqual;
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            // Pairs are concatenated with no separator between them, for example "A=TrueB=False".
            this.ForEach(hs => sb.AppendFormat("{0}={1}", hs.Key, hs.Value));
            return sb.ToString();
        }

        public bool IsDeviceHealthy()
        {
            // Only the keys "Maintenance" and "10" count, and every one present must be true. If
            // neither key is present, All over an empty sequence returns true, so the device
            // counts as healthy.
            return this.Where(hs => hs.Key.Equals("Maintenance") || hs.Key.Equals("10")).All(hs => hs.Value);
        }
    }
}
