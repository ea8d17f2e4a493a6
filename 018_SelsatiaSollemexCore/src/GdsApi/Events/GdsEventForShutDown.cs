/*
 * Shutdown event carrying only the shared version and error, plus a short text form.
 */
using Selsatia.Sollemex.Core.Contracts.GdsApi.Events;

namespace Selsatia.Sollemex.Core.GdsApi.Events
{
    public class GdsEventForShutDown : GdsEventBase, IGdsEventForShutDown
    {
        public override string ToString()
        {
            return "StateChanged | " + base.ToString();
        }
    }
}
