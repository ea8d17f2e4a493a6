/*
 * This WPF application class first picks a UI culture from saved settings and then, on startup,
 * configures log4net, applies the culture again, makes sure the application folders exist, stores
 * the startup arguments and runs the Bootstrapper. Unhandled dispatcher exceptions are sorted by
 * type. Binder exceptions are swallowed, and a ServiceConnectorException among the inner
 * exceptions or a top-level ExpectedException shows a localized information dialog. Anything else
 * shows the exception dialog and shuts the application down. The saved language is refreshed from
 * a registry LCID whenever the executable file is newer than the last language initialization, and
 * on exit the device discovery singleton is disposed.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;
using log4net;
using Selsatia.Sollemex.Core.Discovery;
using Selsatia.Sollemex.Core.Ui.Common;
using Selsatia.Sollemex.Modules.Common.Infrastructure;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Localization;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Properties;
using Selsatia.Sollemex.Universal.Version;
using Selsatia.Sollemex.View;
using Selsatia.Sollemex.ViewModel;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Win32;
using Prism.Events;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Exceptions;

namespace Selsatia.Sollemex {
    /// <summary>
    ///     Interaction logic for App.xaml
    /// </summary>
    public partial class App {
        private static readonly ILog Log = EnUsLogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public App()
        {
            try {
               
                // With OnLastWindowClose the process keeps running until every window is closed,
                // not just the main window.
                Current.ShutdownMode = ShutdownMode.OnLastWindowClose;

                //Heal initial language settings if Obvobex installer has changed    
                HandleLanguageSettings();
                // The handler is subscribed only after the language handling succeeds; a failure
                // before this point goes to the catch below, which shows an unowned exception
                // dialog and shuts down.
                DispatcherUnhandledException += AppDispatcherUnhandledException;

            } catch(Exception exception) {
                Log.Error(exception);
                ShowExceptionDialog(exception, null);
                Shutdown();
            }
        }

        protected override void OnExit(ExitEventArgs e)
        {
          // The instance is disposed only when it is non-null.
          if (DeviceDiscoveryManager.Instance != null)
            DeviceDiscoveryManager.Instance.Dispose();
          base.OnExit(e);
        }

        protected override void OnStartup(StartupEventArgs e) {
            base.OnStartup(e);
            log4net.Config.XmlConfigurator.Configure();

            Log.InfoFormat("Application Version: {0}", typeof(App).Assembly.GetName().Version);
            Log.InfoFormat("Current Assembly: {0}", typeof(App).Assembly.GetName().FullName);

            // Sets both the UI culture and the formatting culture to the same value, so formatting
            // matches the display language.
            System.Threading.Thread.CurrentThread.CurrentUICulture = CultureInfoHelper.UiCultureInfo;
            System.Threading.Thread.CurrentThread.CurrentCulture = CultureInfoHelper.UiCultureInfo;

            Log.Info($"current culture {System.Threading.Thread.CurrentThread.CurrentUICulture}");

            ApplicationPaths.EnsureObvobexFolders();

            // The whole StartupEventArgs goes into Properties before the bootstrapper runs, so it
            // is already there during startup.
            HandleStartUpArguments(e);

            InitializeBootstrapper();

            try {
                // When ALLUSERSPROFILE is unset or empty, it is filled with the
                // CommonApplicationData path; this runs after the bootstrapper, so only later code
                // sees the value.
                if(string.IsNullOrEmpty(Environment.GetEnvironmentVariable(@"ALLUSERSPROFILE")))
                    Environment.SetEnvironmentVariable(@"ALLUSERSPROFILE",
                        Environment.GetFolderPath(
                            Environment.SpecialFolder.CommonApplicationData));
            } catch(Exception exception) {
                Log.Error(exception);
                ShowExceptionDialog(exception, null);
                Shutdown();
            }
        }

        private static void InitializeBootstrapper() {
            var bootstrapper = new Bootstrapper();
            bootstrapper.Run();

            // HandleStartUp is skipped if Application.Current is null once Run returns.
            if(Current == null) return;

            bootstrapper.HandleStartUp();
        }

        private void AppDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e) {
            try {
                Log.Error(e.Exception);

                // Runtime binder errors are only logged and marked handled; the user sees no
                // dialog and the application keeps running.
                if(e.Exception is Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) {
                    e.Handled = true;
                    return;
                }

                // The walk starts at the first inner exception, so a top-level
                // ServiceConnectorException is not caught here and continues to the checks below.
                for(var innerException = e.Exception.InnerException;
                    innerException != null;
                    innerException = innerException.InnerException) {
                    if(innerException is ServiceConnectorException) {
                        DisplayLocalizedException(innerException);
                        // Publishes ResetSelectionEvent with a null payload; the ?. skips
                        // publishing if GetEvent returns null.
                        ServiceLocator.Current.GetInstance<IEventAggregator>().GetEvent<ResetSelectionEvent>()?.Publish(null);
                        e.Handled = true;
                        return;
                    }
                }

                // This is checked only after the inner walk, so an inner ServiceConnectorException
                // takes precedence over a top-level ExpectedException.
                if(e.Exception is ExpectedException) {
                    DisplayLocalizedException(e.Exception);
                    e.Handled = true;
                    return;
                }

                // Fatal path: a modal dialog owned by MainWindow, then Shutdown. The handler is
                // unsubscribed so exceptions raised while the windows close do not re-enter it.
                ShowExceptionDialog(e.Exception, MainWindow);
                Shutdown();
                DispatcherUnhandledException -= AppDispatcherUnhandledException;
                e.Handled = true;

                foreach(var window in Windows)
                    ((Window) window).Close();
            } catch(Exception exception) {
                // A failure inside the handler itself is only logged, so it cannot recurse.
                Log.Error("Dispatching unhandeled exception failed", exception);
            }
        }

        private void DisplayLocalizedException(Exception inner) {
            // The localized array must hold at least six entries, because
            // ShowUserInformationDialog reads indices 0 to 5.
            var messages = ExceptionLocalizer.Localize(inner);

            ShowUserInformationDialog(messages);
        }

        private void CreateInitalLanguageSettings() {
            // Builds a path under HKEY_CURRENT_USER from the assembly's company attribute and the
            // short version string of a component.
            var registryPath = SafeString.Format(@"Software\{0}\Selsatia Project Assistant {1}",
                ((AssemblyCompanyAttribute) Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(),
                    typeof(AssemblyCompanyAttribute), false))
                        .Company,
                ComponentVersions.Obvobex.ToShortString());

            var registryKey = Registry.CurrentUser.OpenSubKey(registryPath);

            if(registryKey != null) {
                try {
                    var registryValue = registryKey.GetValue("InitialLCID");
                    if(registryValue != null) {
                        // First throws when no culture has this LCID, and the int cast throws when
                        // the value is not an int; both land in the catch, which uses
                        // Initiallanguage.
                        var registryLanguage = CultureInfo.GetCultures(CultureTypes.AllCultures).First(ci => ci.LCID ==
                                                                                                             (int)
                                                                                                             registryValue);
                        Settings.Default.CurrentLanguage = registryLanguage.Name;
                    }
                } catch(Exception) {
                    Settings.Default.CurrentLanguage = global::Selsatia.Sollemex.Properties.Settings.Default.Initiallanguage;
                }
            } else {
                    // A missing registry key also falls back to Initiallanguage.
                    Settings.Default.CurrentLanguage = global::Selsatia.Sollemex.Properties.Settings.Default.Initiallanguage;
            }

            // The timestamp records this run, so the registry is read again only when the
            // executable's LastWriteTime becomes later than it.
            Settings.Default.DateOfLastInitLanguageSet = DateTime.Now;
            Settings.Default.Save();
        }



        private void HandleLanguageSettings() {
            CultureInfoHelper.SetSystemCulture(CultureInfo.CurrentUICulture);
            var exe = new FileInfo(Assembly.GetEntryAssembly().Location);
            var managedExeAge = exe.LastWriteTime.Ticks;
            var currentLanguageSettingsAge = Settings.Default.DateOfLastInitLanguageSet.Ticks;

            // For example, a newly installed executable has a write time later than the stored
            // date, so its ticks are larger and the language is set up again.
            if(managedExeAge > currentLanguageSettingsAge)
            {
                CreateInitalLanguageSettings();
            }

            var cultureName = Settings.Default.CurrentLanguage;
            // The culture stays "en" when the stored name is empty, and falls back to "en" when
            // the name is not a valid culture.
            var culture = new CultureInfo("en");

            try
            {
                if(!string.IsNullOrEmpty(cultureName))
                {
                    culture = new CultureInfo(cultureName);
                }
            }
            catch(Exception)
            {
                culture = new CultureInfo("en");
            }

            System.Threading.Thread.CurrentThread.CurrentUICulture = culture;
            System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            // The chosen culture is also passed to CultureInfoHelper, which OnStartup reads back
            // through UiCultureInfo.
            CultureInfoHelper.SetUiCulture(culture);
        }

        private void HandleStartUpArguments(StartupEventArgs e) {
            this.Properties["StartUpArguments"] = e;
        }

        private void RestartSollemex() {
            var application = new System.Diagnostics.Process();
            var startInfo = new System.Diagnostics.ProcessStartInfo(
                Assembly.GetEntryAssembly().ManifestModule.FullyQualifiedName) {
                WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal
            };
            application.StartInfo = startInfo;
            application.Start();
        }

        private void ShowExceptionDialog(Exception exception, Window parentWindow) {
            Selsatia.Sollemex.Core.Ui.Common.UnhandledExceptionDialog dialog = new Core.Ui.Common.UnhandledExceptionDialog();

            if(parentWindow != null) {
                // A Shell owner is disabled while the dialog is shown, so it cannot be used behind
                // it.
                dialog.Owner = parentWindow;
                if(parentWindow is Shell)
                    parentWindow.IsEnabled = false;
            }

            // Every other window is closed except Shell and any exception dialogs, which leaves
            // only the main shell behind the dialog.
            foreach(
                var window in
                    Current.Windows.Cast<Window>().Where(
                        windo => !(windo is Shell) && !(windo is Core.Ui.Common.UnhandledExceptionDialog)))
                window.Close();

            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            dialog.ShowInTaskbar = false;

            Log.Error(SafeString.Format("{0} was shown because {1} was not handled.",
                dialog.GetType()
                    .Name,
                exception.GetType()
                    .Name));

            // ShowDialog blocks until the user closes the dialog, so callers shut down only
            // afterwards.
            dialog.ShowDialog();
        }
        
        private void ShowUserInformationDialog(string[] informationStrings) {
            Window dialog = new UserInformation();
            // The dialog is owned by MainWindow, and CenterOwner centres it over the main window.
            dialog.Owner = MainWindow;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            dialog.ShowInTaskbar = false;
            dialog.DataContext = new UserInformationViewModel {
                FirstDescription = informationStrings[0],
                Info1 = informationStrings[1],
                Info2 = informationStrings[2],
                Info3 = informationStrings[3],
                Info4 = informationStrings[4],
                Info5 = informationStrings[5]
            };
            dialog.ShowDialog();
        }
    }
}
