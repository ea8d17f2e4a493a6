/*
 * Temporarily removes a database trigger for the length of a using block: the constructor drops
 * the trigger and Dispose recreates it. Each step logs at debug level only when the trigger
 * reports success.
 */
using System;
using Selsatia.BaseSystem.Database.Trigger;
using Selsatia.BaseSystem.Helper;
using log4net;

namespace Selsatia.Service.Configuration.Data
{
    internal class DbTriggerDropper : IDisposable
    {
        private readonly IDbTrigger trigger;

        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(DbTriggerDropper));

        public DbTriggerDropper(IDbTrigger trigger)
        {
            this.trigger = trigger;

            if (this.trigger.Drop())
            {
                Log.DebugFormat("Trigger {0} dropped", this.trigger.Name);
            }
        }

        public void Dispose()
        {
            // Create is attempted whether or not the drop in the constructor succeeded.
            if (trigger.Create())
            {
                Log.DebugFormat("Trigger {0} created", trigger.Name);
            }
        }
    }
}
