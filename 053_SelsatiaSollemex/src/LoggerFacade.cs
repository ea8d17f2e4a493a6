/*
 * Adapts Prism's logging calls to a log4net logger named PRISM, dropping messages whose priority
 * number is above a threshold and sending each Prism category to the log4net level of matching
 * severity.
 */
namespace Selsatia.Sollemex
{
    using System;

    using log4net;

    using Microsoft.Practices.Prism.Logging;

    /// <summary>
    /// Class LoggerFacade.
    /// </summary>
    public class LoggerFacade : ILoggerFacade
    {
        /// <summary>
        /// The logger
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger("PRISM");

        /// <summary>
        /// The prio
        /// </summary>
        private static int? prio;

        /// <summary>
        /// Gets the priority.
        /// </summary>
        /// <value>The priority.</value>
        public static int Priority
        {
            get
            {
                // prio is never assigned in this class, so the threshold stays at the default of
                // 10.
                if (prio != null)
                {
                    return prio.Value;
                }

              return 10;
            }
        }

        /// <summary>
        /// Logs the specified message.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="category">The category.</param>
        /// <param name="priority">The priority.</param>
        public void Log(string message, Category category, Priority priority)
        {
            // Compares the enum's number with the threshold; Prism priorities run from None as 0
            // to Low as 3, so with the default 10 every message passes.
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
                        // An undefined Category value, such as one cast from an int, throws here.
                        throw new ArgumentOutOfRangeException("category");
                }
            }
        }
    }
}
