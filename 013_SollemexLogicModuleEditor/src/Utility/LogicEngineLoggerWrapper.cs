/*
 * Adapts the logic engine's ILogger to a log4net logger obtained from EnUsLogManager. Each
 * interface method formats its message with the current culture and passes the text to the
 * matching static helper. Deriving from MarshalByRefObject lets the engine call it through a
 * remoting proxy across an AppDomain boundary.
 */
using System;
using System.Globalization;
using Selsatia.Sollemex.Universal.Logging;
using LogicEngine = global::LogicModule.Engine.Core;

namespace Sollemex.LogicModule.Editor.Utility
{
    public class LogicEngineLoggerWrapper : MarshalByRefObject, global::LogicModule.Engine.Core.Interfaces.ILogger
    {
        private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(LogicEngineLoggerWrapper));

        /// <summary>
        /// A null lifetime service gives the remoted object an unlimited lease, so the proxy stays
        /// valid however long the engine holds it.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public LogicEngine.LogLevel LogLevel { get; set; }

        private static void LogDebug(string message)
        {
            Log.Debug(message);
        }

        private static void LogError(string message)
        {
            Log.Error(message);
        }

        public static void LogInfo(string message)
        {
            Log.Info(message);
        }

        public static void LogWarning(string message)
        {
            Log.Warn(message);
        }

        public void LogDebug(global::LogicModule.Engine.Core.Interfaces.Location location, string message, params object[] parameters)
        {
            // Example: the message "Port {0} of {1}" with 2 and "Add" logs "Port 2 of Add". A
            // placeholder with no matching parameter makes String.Format throw FormatException.
            LogDebug(String.Format(CultureInfo.CurrentCulture, message, parameters));
        }

        public void LogError(global::LogicModule.Engine.Core.Interfaces.Location location, string message, params object[] parameters)
        {
            LogError(String.Format(CultureInfo.CurrentCulture, message, parameters));
        }

        public void LogInfo(global::LogicModule.Engine.Core.Interfaces.Location location, string message, params object[] parameters)
        {
            LogInfo(String.Format(CultureInfo.CurrentCulture, message, parameters));
        }

        public void LogWarning(global::LogicModule.Engine.Core.Interfaces.Location location, string message, params object[] parameters)
        {
            LogWarning(String.Format(CultureInfo.CurrentCulture, message, parameters));
        }
    }
}
