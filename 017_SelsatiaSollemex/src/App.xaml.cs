/*
 * Sets up the WPF application's process-wide behaviour. The constructor applies the stored UI
 * language to the current thread and hooks the dispatcher's unhandled-exception event. This
 * happens before OnStartup configures log4net, stores the startup arguments and runs the
 * Bootstrapper. Unhandled UI exceptions fall into three kinds: dynamic-binding errors are
 * swallowed, service-connector and expected errors become a localized information dialog, and
 * anything else shows the fatal dialog and shuts the application down. OnExit disposes the device
 * discovery singleton if one was created.
 */
namespace Selsatia.Sollemex
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using System.Windows;
    using System.Windows.Threading;

    using Selsatia.Sollemex.Core.Discovery;
    using Selsatia.Sollemex.Core.Ui.Common;
    using Selsatia.Sollemex.Modules.KNXDataPoint.Exceptions;
    using Selsatia.Sollemex.Resources;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Logging;
    using Selsatia.Sollemex.View;
    using Selsatia.Sollemex.ViewModel;
    using Selsatia.Sollemex.Universal.Properties;
    using Universal.Exceptions;
    using Core.Exceptions;

    using log4net;
    using Microsoft.Win32;

    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App {
        private static readonly ILog Log = EnUsLogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public App() {
            try {
                HandleLanguageSettings();
                DispatcherUnhandledException += AppDispatcherUnhandledException;
            } catch (Exception exception) {
                Log.Error(exception);
                ShowExceptionDialog(exception, null);
                Shutdown();
            }
        }

        protected override void OnExit(ExitEventArgs e) {
            // The discovery manager is only disposed when an instance exists.
            if (DeviceDiscoveryManager.Instance != null) {
                DeviceDiscoveryManager.Instance.Dispose();
            }

            base.OnExit(e);
        }
        protected override void OnStartup(StartupEventArgs e) {
            base.OnStartup(e);
            log4net.Config.XmlConfigurator.Configure();

            Log.InfoFormat("Application Version: {0}", typeof(App).Assembly.GetName().Version);

            // The arguments are stored before the bootstrapper runs, so code it starts can read
            // them from Application.Properties under "StartUpArguments".
            HandleStartUpArguments(e);

			InitializeBootstrapper();

			// do not move to constructor
			try {
                // Only an unset or empty ALLUSERSPROFILE is replaced, and only for this process,
                // with the common application data folder.
                if (string.IsNullOrEmpty(System.Environment.GetEnvironmentVariable("ALLUSERSPROFILE"))) {
                    System.Environment.SetEnvironmentVariable("ALLUSERSPROFILE", System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData));
                }
            } catch (Exception exception) {
                Log.Error(exception);
                ShowExceptionDialog(exception, null);
                Shutdown();
            }
        }

        private static void InitializeBootstrapper() {
			var bootstrapper = new Bootstrapper();
			bootstrapper.Run();

			// HandleStartUp is skipped when Run leaves no current Application.
			if (Current == null) {
				return;
			}

			bootstrapper.HandleStartUp();
		}

        private void AppDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e) {
            try {
                Log.Error(e.Exception);

                // Runtime binder errors from dynamic calls are only logged, and the application
                // keeps running.
                if (e.Exception is Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) {
                    e.Handled = true;
                    return;
                }

                var exception = e.Exception;
                // Only inner exceptions are examined here; for example, a wrapper whose inner
                // exception is a ServiceConnectorException gets the localized dialog. A top-level
                // ServiceConnectorException falls through to the ExpectedException check.
                while (exception.InnerException != null) {
                    if (exception.InnerException is ServiceConnectorException) {
                        DisplayLocalizedException(exception.InnerException);
                        e.Handled = true;
                        return;
                    }

                    exception = exception.InnerException;
                }

                if (e.Exception is ExpectedException) {
                    DisplayLocalizedException(e.Exception);
                    e.Handled = true;
                    return;
                }

                // The modal dialog blocks until the user closes it. Shutdown is then requested and
                // the handler unsubscribed, so exceptions raised while the remaining windows close
                // are not routed back here.
                ShowExceptionDialog(e.Exception, MainWindow);
                Shutdown();
                DispatcherUnhandledException -= AppDispatcherUnhandledException;
                e.Handled = true;
                foreach (Window itWindow in Windows) {
                    itWindow.Close();
                }
            } catch (Exception exception) {
                // A failure inside this handler is only logged; e.Handled keeps whatever value it
                // had reached.
                Log.Error("Dispatching unhandeled exception failed", exception);
            }
        }

        private void DisplayLocalizedException(Exception inner) {
            var localizedException = ExceptionLocalizer.Localize(inner);
            this.ShowUserInformationDialog(localizedException);
        }

        /// <summary>
        /// The registry path is HKCU\Software\&lt;company&gt;\Selsatia Project Assistant &lt;short
        /// Obvobex version&gt;. Its InitialLCID value selects the matching culture.
        /// </summary>
        private void CreateInitalLanguageSettings() {
            var companyAttribute = Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyCompanyAttribute), false) as AssemblyCompanyAttribute;
            var keyPath = string.Format("Software\\{0}\\Selsatia Project Assistant {1}", companyAttribute.Company, Universal.Version.ComponentVersions.Obvobex.ToShortString());

            using (var obvobexKey = Registry.CurrentUser.OpenSubKey(keyPath)) {
                if (obvobexKey != null) {
                    try {
                        // Several failures land in the catch below and fall back to the configured
                        // initial language: First throws when no culture has that LCID, and the
                        // int cast throws when the value is missing or not an integer.
                        CultureInfo initalLanguage = CultureInfo.GetCultures(CultureTypes.AllCultures).First(ci => ci.LCID == (int)obvobexKey.GetValue("InitialLCID"));
                        Universal.Properties.Settings.Default.CurrentLanguage = initalLanguage.Name;
                    } catch (Exception) {
                        Universal.Properties.Settings.Default.CurrentLanguage = Selsatia.Sollemex.Properties.Settings.Default.Initiallanguage;
                    }
                } else {
                    Universal.Properties.Settings.Default.CurrentLanguage = Selsatia.Sollemex.Properties.Settings.Default.Initiallanguage;
                }
            }

            // Stamping the current time stops the seeding from running again until the executable
            // file is written again.
            Universal.Properties.Settings.Default.DateOfLastInitLanguageSet = DateTime.Now;
            Universal.Properties.Settings.Default.Save();
        }

        private void HandleLanguageSettings() {
            var assembly = Assembly.GetEntryAssembly();
            var fileInfo = new FileInfo(assembly.Location);

            // A newer entry assembly file re-seeds the language. For example, an executable
            // written after the stored stamp triggers CreateInitalLanguageSettings before the
            // setting is read.
            if (fileInfo.LastWriteTime.Ticks > Universal.Properties.Settings.Default.DateOfLastInitLanguageSet.Ticks) {
                CreateInitalLanguageSettings();
            }

            var languagesetting = Universal.Properties.Settings.Default.CurrentLanguage;
            var ci = new CultureInfo("en");

            try {
                // An empty setting keeps "en", and a name CultureInfo rejects also falls back to
                // "en".
                if (!string.IsNullOrEmpty(languagesetting)) {
                    ci = new CultureInfo(languagesetting);
                }
            } catch (Exception) {
                ci = new CultureInfo("en");
            }

            // Both UI and formatting culture are set, so resource lookups and number or date
            // formatting on this thread follow the same language.
            Thread.CurrentThread.CurrentUICulture = ci;
            Thread.CurrentThread.CurrentCulture = ci;
            Log.Info("current culture " + Thread.CurrentThread.CurrentUICulture);
        }

        private void HandleStartUpArguments(StartupEventArgs e) {
            this.Properties["StartUpArguments"] = e;
        }

        private void ShowExceptionDialog(Exception exception, Window parentWindow) {
            var exceptionDialog = new UnhandledExceptionDialog();

            if (parentWindow != null) {
                exceptionDialog.Owner = parentWindow;

                // Disabling the Shell keeps it from taking input while the fatal dialog is open.
                if (parentWindow is Shell) {
                    parentWindow.IsEnabled = false;
                }
            }

            // Every open window other than the Shell and exception dialogs is closed before the
            // dialog is shown.
            foreach (Window itWindow in Application.Current.Windows.Cast<Window>().Where(windo =>
                !(windo is Shell) && !(windo is UnhandledExceptionDialog))) {
                itWindow.Close();
            }

            exceptionDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            exceptionDialog.ShowInTaskbar = false;
            Log.Error(string.Format("{0} was shown because {1} was not handled.", exceptionDialog.GetType().Name, exception.GetType().Name));
            exceptionDialog.ShowDialog();
        }

        /// <summary>
        /// Needs at least six entries, mapped in order onto the description and Info1 to Info5. The
        /// Localize default path always returns exactly six, with unused entries null.
        /// </summary>
        private void ShowUserInformationDialog(string[] informationStrings) {
            var userInformationVM = new UserInformationViewModel() { 
                FirstDescription = informationStrings[0],
                Info1 = informationStrings[1],
                Info2 = informationStrings[2],
                Info3 = informationStrings[3],
                Info4 = informationStrings[4],
                Info5 = informationStrings[5],
            };

            var exceptionDialog = new UserInformation {
                Owner = MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                ShowInTaskbar = false,
                DataContext = userInformationVM
            };

            exceptionDialog.ShowDialog();
        }
    }
}
