/*
 * Windows service that sets up log4net, logs details about the runtime environment, then builds a
 * host configuration from app settings and passes it to ServiceHostManager to register and run.
 * All settings are read at start, so configuration changes only take effect after a service
 * restart. Stopping the service only writes a log entry.
 */
using System;
using System.Configuration;
using System.Globalization;
using System.ServiceProcess;
using Selsatia.BaseSystem.Helper;
using Selsatia.Service.HostManager;
using log4net;
using log4net.Config;

namespace Selsatia.Service.WindowsService
{
    public class SelsatiaWindowsService : ServiceBase
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(SelsatiaWindowsService));

        protected override void OnStart(string[] args)
        {
            // Reads the log4net setup from the application configuration; logging calls made
            // before this line are not written with those settings.
            XmlConfigurator.Configure();
            Log.InfoFormat(CultureInfo.InvariantCulture, "Starting ConfigurationService");
            Log.DebugFormat(CultureInfo.InvariantCulture, "Version: {0}, OS Version: {1}, Machine Name = {2}, User Name = {3}.", 
                Environment.Version, Environment.OSVersion, Environment.MachineName, Environment.UserName);

            // RegisterTypes gets the configuration before Run is called, so the host starts with
            // these settings.
            ServiceHostManager.RegisterTypes(CreateServiceConfiguration());
            ServiceHostManager.Run();

            Log.Debug("Service listener started...");
        }

        protected override void OnStop()
        {
            Log.InfoFormat(CultureInfo.InvariantCulture, "Stopping ConfigurationService Service");
        }

        /// <summary>
        /// Missing or invalid values make startup fail inside OnStart: int.Parse and bool.Parse
        /// throw on null or badly formed text. For example, "True" or "false" parse for bool, but
        /// "1" throws FormatException.
        /// </summary>
        private static IServiceManagerConfiguration CreateServiceConfiguration()
        {
            return new ServiceManagerConfiguration
            {
                DatabaseRootPath = ConfigurationManager.AppSettings["DatabaseRootPath"],
                MetadataRootPath = ConfigurationManager.AppSettings["MetadataRootPath"],
                ManagerPort = int.Parse(ConfigurationManager.AppSettings["ManagerPort"]),
                NotificationPort = int.Parse(ConfigurationManager.AppSettings["NotificationPort"]),
                DefaultConfigurationServicePort = int.Parse(ConfigurationManager.AppSettings["DefaultConfigurationServicePort"]),
                BaseUrl = ConfigurationManager.AppSettings["BaseUrl"],
                SendHttpChunked = bool.Parse(ConfigurationManager.AppSettings["SendHttpChunked"]),
                SyncMode = ConfigurationManager.AppSettings["SyncMode"],
                JournalMode = ConfigurationManager.AppSettings["JournalMode"],
                StartStandardService = bool.Parse(ConfigurationManager.AppSettings["StartStandardService"]),
                IsConsoleApplication = false
            };
        }
    }
}
