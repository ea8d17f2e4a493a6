/*
 * Prism pub-sub event whose payload holds per-device configuration and component counts.
 */
using Prism.Events;

namespace Selsatia.Sollemex.Core.Commissioning.Models.Events
{
    internal class AppliedAllComponentStateChangesFromGdsResponseEvent :
        PubSubEvent<AppliedAllComponentStateChangesFromGdsResponseArgs>
    {
    }
}
