/*
 * Declares creating one database trigger for undo log ids.
 */
using Selsatia.BaseSystem.Database.Trigger;

namespace Selsatia.Service.Configuration.Database.Trigger.Factory
{
    public interface IDbTriggerFactory
    {
        IDbTrigger CreateUndoLogIdRecursiveTrigger();
    }
}
