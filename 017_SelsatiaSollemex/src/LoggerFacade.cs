/*
 * Routes Prism log calls to a log4net logger named "PRISM". It drops messages whose priority value
 * exceeds a threshold and maps each Prism category to a log4net level.
 */
using System;
using Selsatia.Sollemex.Universal.Logging;
using log4net;
using Microsoft.Practices.Prism.Logging;

namespace Selsatia.Sollemex
{
    public class LoggerFacade : ILoggerFacade
    {
        public static int Priority
        {
            get { return prio == null ? 10 : prio.Value; }
        }

        private static readonly ILog Logger = EnUsLogManager.GetLogger("PRISM");
        private static int? prio = null;

        public void Log(string message, Category category, Priority priority)
        {
            // Compares the enum's numeric value with 10, the threshold while prio has no value;
            // for example Priority.Low (3) passes.
            if ((int)priority <= Priority)
            {
                switch (category)
                {
                    case Category.Debug:
                        Logger.Debug(message);
                        break;
                    case Category.Exception:
                        Logger.Error(message);
                        break;
                    case Category.Info:
                        Logger.Info(message);
                        break;
                    case Category.Warn:
                        Logger.Warn(message);
                        break;
                    default:
                        // Any category outside the four handled ones throws rather than being
                        // dropped.
                        throw new ArgumentOutOfRangeException("category");
                }
            }
        }
    }
}
