/*
 * Runs the WPF application's lifetime. On startup it configures log4net, picks the thread culture
 * from saved settings or a per-user registry value, and reads command-line arguments as XML into
 * startup project and invitation values before the bootstrapper runs. Unhandled dispatcher
 * exceptions go through one handler: runtime binder errors are swallowed, subclasses of
 * ExpectedException get a localized information dialog, and anything else shows an error dialog
 * and shuts the application down. On exit it disposes the shared service view models and the
 * device discovery manager.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using System.Xml;
using System.Xml.Linq;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Discovery;
using Selsatia.Sollemex.Core.Navigation;
using Selsatia.Sollemex.Universal.Version;
using Selsatia.Sollemex.View;
using Selsatia.Sollemex.ViewModel;
using log4net;
using Microsoft.Win32;

using Selsatia.Sollemex.Properties;
using Sollemex.LegacyModule.Common;
using Sollemex.LegacyModule.Common.View;
using Sollemex.LegacyModule.Common.ViewModel;
using Microsoft.CSharp.RuntimeBinder;
using Selsatia.Sollemex.Universal.Exceptions;
using UniversalSettings = Selsatia.Sollemex.Universal.Properties.Settings;

namespace Selsatia.Sollemex
{
    /// <summary>
    ///     Interaction logic for App.xaml
    /// </summary>
    public partial class App
    {
        // ReSharper disable NotAccessedField.Local
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        // ReSharper restore NotAccessedField.Local

        /// <summary>
        ///     Initializes a new instance of the <see cref="App" /> class.
        /// </summary>
        public App()
        {
            try
            {
                // Because the handler is attached in the constructor, dispatcher exceptions raised
                // later during OnStartup and bootstrapping also reach
                // AppDispatcherUnhandledException.
                DispatcherUnhandledException += AppDispatcherUnhandledException;
            }
            catch (Exception exception)
            {
                Log.Error(exception);
                // No owner window is passed, so the dialog is not tied to any window.
                ShowExceptionDialog(exception, null);
                Shutdown();
            }
        }

        /// <summary>
        ///     Disposes of all IService ViewModels in the Services collection in <see cref="ServiceViewModelCollection" /> and
        ///     disposes the DeviceDiscoveryManager.Instance
        /// </summary>
        /// <param name="e"></param>
        protected override void OnExit(ExitEventArgs e)
        {
            if (ServiceViewModelCollection.Services != null)
            {
                // ToList takes a snapshot, so the loop still completes if disposing an item
                // changes the shared Services collection.
                ServiceViewModelCollection.Services.ToList().ForEach(item => item.Dispose());
            }

            if (DeviceDiscoveryManager.Instance != null)
            {
                // The singleton is disposed only when an instance exists.
                DeviceDiscoveryManager.Instance.Dispose();
            }

            base.OnExit(e);
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            // en-GB is only a temporary UI culture for the early startup work;
            // HandleLanguageSettings replaces it with the stored language.
            Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("en-GB");
            base.OnStartup(e);

            // Reads the log4net configuration from the application configuration file, so logging
            // before this line uses no configured appenders.
            log4net.Config.XmlConfigurator.Configure();

            Log.InfoFormat("Application Version: {0}", (typeof (App).Assembly.GetName().Version.ToString()));

            HandleLanguageSettings();
            HandleStartUpArguments(e);

            // Runs after language and argument handling, so the bootstrapper starts with the final
            // thread culture and with StartUpValuesBuffer already filled.
            InitializeBootstrapper();
            try
            {
                // ALLUSERSPROFILE is set only when it is missing or empty, and only in this
                // process's environment, to the common application data folder.
                if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ALLUSERSPROFILE")))
                {
                    Environment.SetEnvironmentVariable(
                        "ALLUSERSPROFILE",
                        Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));
                }
            }
            catch (Exception exception)
            {
                Log.Error(exception);
                ShowExceptionDialog(exception, null);
                Shutdown();
            }
        }

        private static void InitializeBootstrapper()
        {
            var bootstrapper = new Bootstrapper();
            bootstrapper.Run();
            bootstrapper.HandleStartUp();
        }

        private void AppDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            try
            {
                Log.Error(e.Exception);
                // Runtime binder errors from dynamic calls are logged and marked handled without
                // any dialog, so the application keeps running.
                if (e.Exception is RuntimeBinderException)
                {
                    e.Handled = true;
                    return;
                }
                // IsSubclassOf excludes ExpectedException itself: only derived types get the
                // information dialog, and a plain ExpectedException takes the fatal path below.
                if (e.Exception.GetType().IsSubclassOf(typeof (ExpectedException)))
                {
                    var messages = ExceptionLocalizer.Localize(e.Exception);
                    ShowUserInformationDialog(messages);
                    e.Handled = true;
                    return;
                }
                // Any other exception is treated as fatal: the modal error dialog blocks until
                // closed, and only then is shutdown requested.
                ShowExceptionDialog(e.Exception, MainWindow);
                Shutdown();
                // Unsubscribing keeps exceptions raised while shutting down and closing windows
                // from re-entering this handler and opening more dialogs.
                DispatcherUnhandledException -= AppDispatcherUnhandledException;
                e.Handled = true;

                // Copy to stay independent.
                var windows = Windows;
                foreach (Window window in windows)
                {
                    window.Close();
                }
            }
            catch (Exception exception)
            {
                // Failures inside the handler are only logged, so the handler itself never
                // rethrows.
                Log.Error("Dispatching unhandeled exception failed", exception);
            }
        }

        private void CreateInitalLanguageSettings()
        {
            // The per-user registry path combines the assembly's company attribute with the short
            // version string of ComponentVersions.Obvobex.
            string registryPath =
                string.Format(
                    @"Software\{0}\Selsatia Project Assistant {1}",
                    ((AssemblyCompanyAttribute)
                        Attribute.GetCustomAttribute(
                            Assembly.GetExecutingAssembly(), typeof (AssemblyCompanyAttribute), false))
                        .Company,
                    ComponentVersions.Obvobex.ToShortString());
            // OpenSubKey returns null when the key does not exist, which selects the fallback
            // branch below.
            RegistryKey obvobexKey = Registry.CurrentUser.OpenSubKey(registryPath);

            if (obvobexKey != null)
            {
                try
                {
                    // Finds the culture whose LCID equals the stored InitialLCID. A missing or
                    // non-int value makes the cast throw, and no matching LCID leaves cultureInfo
                    // null so reading Name throws; both cases end in the catch and use the
                    // configured initial language.
                    var cultureInfo = CultureInfo.GetCultures(CultureTypes.AllCultures)
                                                 .FirstOrDefault(ci => ci.LCID == ((int) obvobexKey.GetValue("InitialLCID")));
                    UniversalSettings.Default.CurrentLanguage = cultureInfo.Name;
                }
                catch (Exception)
                {
                    UniversalSettings.Default.CurrentLanguage = Settings.Default.Initiallanguage;
                }
            }
            else
            {
                UniversalSettings.Default.CurrentLanguage = Settings.Default.Initiallanguage;
            }
            // Stamping the current time makes HandleLanguageSettings skip this method until the
            // executable has a later write time than this stamp.
            UniversalSettings.Default.DateOfLastInitLanguageSet = DateTime.Now;
            // Save persists both the language and the stamp, so the check survives restarts.
            UniversalSettings.Default.Save();
        }

        private void HandleLanguageSettings()
        {
            Assembly currentAssembly = Assembly.GetEntryAssembly();
            var currentAssemblyInfo = new FileInfo(currentAssembly.Location);
            // The language is re-initialized only when the entry assembly file is newer than the
            // last stamp, for example after the executable is replaced.
            if (currentAssemblyInfo.LastWriteTime.Ticks > UniversalSettings.Default.DateOfLastInitLanguageSet.Ticks)
            {
                CreateInitalLanguageSettings();
            }
            string currentLanguage = UniversalSettings.Default.CurrentLanguage;
            // Neutral en is the fallback when no language is stored or the stored name is not a
            // valid culture name.
            var currentCulture = new System.Globalization.CultureInfo("en");

            try
            {
                if (!string.IsNullOrEmpty(currentLanguage))
                {
                    currentCulture = new CultureInfo(currentLanguage);
                }
            }
            catch (Exception)
            {
                currentCulture = new System.Globalization.CultureInfo("en");
            }
            // Both UI and formatting culture are set on the startup thread, replacing the en-GB
            // chosen in OnStartup.
            Thread.CurrentThread.CurrentUICulture = currentCulture;
            Thread.CurrentThread.CurrentCulture = currentCulture;
            Log.Info("current culture " + Thread.CurrentThread.CurrentUICulture);
        }

        private void HandleStartUpArguments(StartupEventArgs e)
        {
            if (e.Args.Length > 0)
            {
                // Each argument is followed by one space, so arguments a and b become "a b ".
                string startUpArgs = e.Args.Aggregate(string.Empty, (current, t) => current + t + " ");
                try
                {
                    XDocument xmlDoc;
                    // DTDs are ignored and no resolver is set, so referenced external resources
                    // are not loaded while parsing.
                    var readerSettings = new XmlReaderSettings
                                             {
                                                 DtdProcessing = DtdProcessing.Ignore,
                                                 XmlResolver = null,
                                                 IgnoreWhitespace = true
                                             };

                    try
                    {
                        // The joined arguments are stored in application Properties before
                        // parsing, so they are kept even when neither parse succeeds.
                        Properties["StartUpArguments"] = startUpArgs;

                        // The first argument is tried as the path of an XML file; if that fails,
                        // the catch parses the joined argument string itself as XML text.
                        string possibleFilePath = e.Args.First();
                        using (var reader = XmlReader.Create(possibleFilePath, readerSettings))
                        {
                            xmlDoc = XDocument.Load(reader);
                        }
                    }
                    catch (Exception)
                    {
                        using (var reader = XmlReader.Create(new StringReader(startUpArgs), readerSettings))
                        {
                            xmlDoc = XDocument.Load(reader);
                        }
                    }

                    // Both models build their navigation requests through this factory, always
                    // passing false as the third argument.
                    Func<Uri, string, INavigationRequest> createNavigationRequest =
                        (uri, regionName) => new NavigationRequest(uri, regionName, false);

                    // Element returns the root only when its name matches the model type's name,
                    // so each Create receives null when the root is the other model.
                    StartUpValuesBuffer.OpenProject =
                        Models.GptStartUpProject.Create(xmlDoc.Element(typeof (Models.GptStartUpProject).Name),
                                                        createNavigationRequest);
                    StartUpValuesBuffer.GptProjectInvitation =
                        Models.GptProjectInvitation.Create(xmlDoc.Element(typeof (Models.GptProjectInvitation).Name),
                                                           createNavigationRequest);
                }
                catch (Exception)
                {
                    // Any failure, including both parse attempts failing, is logged at info level
                    // and startup continues without raising.
                    Log.Info("Unable to evaluate the Args. - Invitation or StartUp Project failed.");
                }
            }
        }

        private void ShowExceptionDialog(Exception exception, Window parentWindow)
        {
            var unhandledExceptionDialog = new UnhandledExceptionDialog();
            if (parentWindow != null)
            {
                unhandledExceptionDialog.Owner = parentWindow;
                // Only a Shell owner is disabled while the dialog is open; other owners stay
                // enabled.
                if (parentWindow is Shell)
                {
                    parentWindow.IsEnabled = false;
                }
            }

            // Close all windows behind to prevent confusion while using the application.
            foreach (Window openWindow in Application.Current.Windows.Cast<Window>()
                                                      .Where(
                                                          windo =>
                                                          !(windo is Shell) &&
                                                          !(windo is UnhandledExceptionDialog)))
            {
                openWindow.Close();
            }

            unhandledExceptionDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            unhandledExceptionDialog.ShowInTaskbar = false;
            Log.Error(string.Format(
                "{0} was shown because {1} was not handled.",
                unhandledExceptionDialog.GetType().Name, exception.GetType().Name));
            // ShowDialog blocks until the user closes the dialog, so the handler's Shutdown call
            // happens only afterwards.
            unhandledExceptionDialog.ShowDialog();
        }

        private void ShowUserInformationDialog(string[] informationStrings)
        {
            // informationStrings needs at least six entries: index 0 becomes the description and
            // indexes 1 to 5 the info lines, and a shorter array throws before the dialog opens.
            var dialog = new UserInformation
                             {
                                 Owner = MainWindow,
                                 WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                 ShowInTaskbar = false,
                                 DataContext =
                                     new UserInformationViewModel
                                         {
                                             FirstDescription = informationStrings[0],
                                             Info1 = informationStrings[1],
                                             Info2 = informationStrings[2],
                                             Info3 = informationStrings[3],
                                             Info4 = informationStrings[4],
                                             Info5 = informationStrings[5]
                                         }
                             };
            dialog.ShowDialog();
        }
    }
}
