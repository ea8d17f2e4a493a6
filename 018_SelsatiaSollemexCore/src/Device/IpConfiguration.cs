/*
 * Holds one device's network setup: the DHCP flag, address, subnet mask, gateway and two DNS
 * servers. It also tracks whether any of these has been written. Every property setter stores its
 * value and then raises IsSet, so IsSet reports that at least one field was assigned after
 * construction. The constructor fills the string fields with empty strings through those same
 * setters, then clears IsSet, so a fresh instance reads as unset.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.ChangeTracking;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Core.Device
{
    public class IpConfiguration : DeferredModelEventsBase, IIpConfiguration
    {
        /// <summary>
        /// Only this class can change it. Assigning any of the other properties turns it on, even
        /// when the new value equals the old one.
        /// </summary>
        [IgnoreDiff]
        public bool IsSet { get; private set; }

        private bool dhcp;
        public bool Dhcp
        {
            get => dhcp;
            set
            {
                dhcp = value;
                IsSet = true;
            }
        }

        private string ipaddress;
        public string IpAddress
        {
            get => ipaddress;
            set
            {
                ipaddress = value;
                IsSet = true;
            }
        }

        private string subnetMask;
        public string SubnetMask
        {
            get => subnetMask;
            set
            {
                subnetMask = value;
                IsSet = true;
            }
        }

        private string defaultGateway;
        public string DefaultGateway
        {
            get => defaultGateway;
            set
            {
                defaultGateway = value;
                IsSet = true;
            }
        }

        private string primaryDns;
        public string PrimaryDns
        {
            get => primaryDns;
            set
            {
                primaryDns = value;
                IsSet = true;
            }
        }

        private string secondaryDns;
        public string SecondaryDns
        {
            get => secondaryDns;
            set
            {
                secondaryDns = value;
                IsSet = true;
            }
        }

        public IpConfiguration()
        {
            IpAddress = string.Empty;
            SubnetMask = string.Empty;
            DefaultGateway = string.Empty;
            PrimaryDns = string.Empty;
            SecondaryDns = string.Empty;

            // Must stay after the setter calls above, because each of them sets IsSet to true;
            // moving it earlier would make a new instance report itself as set.
            IsSet = false;
        }

        public override string ToString()
        {
            return $"{IpAddress} {Dhcp}";
        }
    }
}
