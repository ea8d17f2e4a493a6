/*
 * APN protocol choices (IPv4, IPv6, both or none), each paired through LocalizableDescription with
 * a key into the Resources class for its display text.
 */
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Attributes;

namespace Selsatia.Sollemex.Core.Device
{
    /// <summary>
    /// Members take the implicit values 0 to 3 in declaration order, so reordering or inserting
    /// members changes their numeric values.
    /// </summary>
    public enum ApnProtocol
    {
        [LocalizableDescription("ApnProtocolIPv4", typeof(Resources.Resources))]
        IPv4,

        [LocalizableDescription("ApnProtocolIPv6", typeof(Resources.Resources))]
        IPv6,

        [LocalizableDescription("ApnProtocolBoth", typeof(Resources.Resources))]
        Both,

        [LocalizableDescription("ApnProtocolNone", typeof(Resources.Resources))]
        None
    }
}
