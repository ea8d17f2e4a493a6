/*
 * Times a using block. The constructor records the start time, and Dispose logs the elapsed
 * seconds at debug level, and also at info level when logInfo is set.
 */
using System;
using Selsatia.Sollemex.Universal.Logging;
using log4net;

namespace Selsatia.Sollemex.Universal.Helper
{
    public class Stopwatch : IDisposable
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(Stopwatch));
        private readonly DateTime start;
        private readonly string name;
        private readonly bool logInfo;

        public Stopwatch(string name, bool logInfo = false)
        {
            this.name = name;
            this.logInfo = logInfo;
            // This is wall-clock time, so a clock change during the block changes the reported
            // duration.
            start = DateTime.Now;
        }

        public void Dispose()
        {
            var duration = DateTime.Now - start;
            Log.Debug($"{name} took: {duration.TotalSeconds} seconds");
            if (logInfo) Log.Info($"{name} took: {duration.TotalSeconds} seconds");
        }
    }
}
