/*
 * Lists the IP protocol choices IPv4, IPv6 or both. Each value carries a resource key that
 * supplies its localized description.
 */
using Selsatia.Sollemex.Universal.Attributes;
using Selsatia.Sollemex.Resources;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
   public enum ApnProtocol
   {
      [LocalizableDescription("ApnProtocolIPv4", typeof(Resources.Resources))]
      IPv4,
      [LocalizableDescription("ApnProtocolIPv6", typeof(Resources.Resources))]
      IPv6,
      [LocalizableDescription("ApnProtocolIPv4IPv6", typeof(Resources.Resources))]
      Both
   }
}
