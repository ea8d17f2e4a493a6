/*
 * Starts and supervises the WPF application. The constructor picks the UI culture from stored
 * settings or from an installer registry value, copies settings and hooks global exception
 * handlers. OnStartup then configures log4net, replays log messages queued before logging existed,
 * applies cultures and runs the bootstrapper, initializing CefSharp before the bootstrapper's
 * startup step. Dispatcher exceptions are sorted three ways: binder errors are swallowed,
 * service-connector and expected exceptions get a localized message, and anything else gets a
 * fatal dialog and shutdown. A terminating AppDomain exception instead publishes a shutdown event
 * through the Prism event aggregator.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using CefSharp;
using CefSharp.Wpf;
using Selsatia.Sollemex.View;
using log4net.Config;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Win32;
using Prism.Events;
using ShutdownEventArgs = Selsatia.Sollemex.Universal.Infrastructure.ShutdownEventArgs;

namespace Selsatia.Sollemex
{
	using System.Linq;

	using Sollemex.Universal;
	using Sollemex.Universal.Exceptions;
	using Sollemex.Universal.Extensions;
	using Sollemex.Universal.Helper;
	using Sollemex.Universal.Infrastructure;
	using Sollemex.Universal.Localization;
	using Sollemex.Universal.Logging;
	using Sollemex.Universal.Properties;
	using Sollemex.Universal.Version;

	public partial class App
	{
		private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(App));
		/// <summary>
		/// Holds log calls made before XmlConfigurator.Configure runs in OnStartup, since the
		/// constructor, and with it CreateInitalLanguageSettings, runs first. OnStartup invokes
		/// each one with the configured logger and then clears the list.
		/// </summary>
		private static readonly IList<Action<log4net.ILog>> LogCache = new List<Action<log4net.ILog>>();
		/// <summary>
		/// Maps the application's UI culture name to the locale passed to CefSharp, e.g. "de-DE"
		/// becomes "de" while "en-GB" stays unchanged. A duplicate key would make ToDictionary
		/// throw when the type is first used.
		/// </summary>
		private static readonly IDictionary<string, string> CefSupportedLanguages =
			new[]
			{
				new
				{
					ObvobexLanguage = "de-DE",
					CefLanguage = "de"
				},
				new
				{
					ObvobexLanguage = "en-GB",
					CefLanguage = "en-GB"
				},
				new
				{
					ObvobexLanguage = "es-ES",
					CefLanguage = "es"
				},
				new
				{
					ObvobexLanguage = "nl-NL",
					CefLanguage = "nl"
				},
				new
				{
					ObvobexLanguage = "ru-RU",
					CefLanguage = "ru"
				}
			}.ToDictionary(entry => entry.ObvobexLanguage, entry => entry.CefLanguage);

		public App()
		{
			try
			{
				// The process ends when the main window closes, even if other windows are still
				// open.
				Current.ShutdownMode = ShutdownMode.OnMainWindowClose;

				HandleLanguageSettings();
				HandleApplicationSettings();

				DispatcherUnhandledException += AppDispatcherUnhandledException;
				AppDomain.CurrentDomain.UnhandledException += AppDomainUnhandledException;
			}
			catch (Exception ex)
			{
				// Any setup failure here is fatal: it is logged, shown in a dialog without an
				// owner window, and the application shuts down.
				Log.Error(ex);
				ShowExceptionDialog(ex, null);
				Shutdown();
			}
		}

		protected override void OnExit(ExitEventArgs e)
		{
			base.OnExit(e);
		}

		protected override void OnStartup(StartupEventArgs e)
		{
			base.OnStartup(e);
			XmlConfigurator.Configure();
			Log.InfoFormat("Application Version: {0}", typeof(App).Assembly.GetName().Version);
			Log.InfoFormat("Current Assembly: {0}", typeof(App).Assembly.GetName().FullName);
			Log.InfoFormat("OS is 64 Bit : {0}", Environment.Is64BitOperatingSystem);
			Log.InfoFormat("OBVOBEX Process is 64 Bit : {0}", Environment.Is64BitProcess);
			Log.InfoFormat("OS Version: {0}", Environment.OSVersion);
			if (!String.IsNullOrEmpty(GetNTVersion("ProductName")))
			{
				Log.InfoFormat("Windows NT: {0} version: {1} build: {2}", GetNTVersion("ProductName"), GetNTVersion("ReleaseId"), GetNTVersion("BuildLab"));
			}

			// Replays the messages queued during construction, in the order they were added, now
			// that the logger is configured; clearing the list keeps them from being written
			// twice.
			LogCache.ForEach(log => log(Log));
			LogCache.Clear();

			// Both the UI culture and the formatting culture get the UI culture, so dates and
			// numbers follow the chosen language.
			Thread.CurrentThread.CurrentUICulture = CultureInfoHelper.UiCultureInfo;
			Thread.CurrentThread.CurrentCulture = CultureInfoHelper.UiCultureInfo;

			Log.Info("current culture " + Thread.CurrentThread.CurrentUICulture);

			ApplicationPaths.EnsureObvobexFolders();

			HandleStartUpArguments(e);
			InitializeBootstrapper();

			try
			{
				// Sets ALLUSERSPROFILE for this process only when it is missing or empty, using
				// the common application data folder; a failure is fatal, like one in the
				// constructor.
				if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ALLUSERSPROFILE")))
				{
					Environment.SetEnvironmentVariable("ALLUSERSPROFILE", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));
				}
			}
			catch (Exception ex)
			{
				Log.Error(ex);
				ShowExceptionDialog(ex, null);
				Shutdown();
			}
		}

		private static string GetNTVersion(string key)
		{
			// String.Empty is the default returned when the value name is missing, which lets
			// OnStartup skip the Windows NT log line.
			return Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion", key, String.Empty).ToString();
		}

		private static void InitializeBootstrapper()
		{
			var bootstrapper = new Bootstrapper();
			bootstrapper.Run();

			// CefSharp is initialized after Run and before HandleStartUp, so it is ready for
			// whatever HandleStartUp opens; without a current application both steps are skipped.
			if (Current == null)
			{
				return;
			}

			SetupCefSharp();

			bootstrapper.HandleStartUp();
		}

		private static void SetupCefSharp()
		{
			Cef.EnableHighDPISupport();

			var cefSettings = new CefSettings
			{
				LogSeverity = LogSeverity.Disable,
				CachePath = Path.Combine(Path.GetTempPath(), "CefSharp\\Cache")
			};

			// A culture listed in CefSupportedLanguages uses the mapped locale with CefSharp's
			// dependency check. Any other culture, say "fr-FR", is passed as is, with the check
			// turned off and the choice logged.
			var uiCultureName = CultureInfoHelper.UiCultureInfo.Name;
			if (CefSupportedLanguages.ContainsKey(uiCultureName))
			{
				cefSettings.Locale = CefSupportedLanguages[uiCultureName];

				Cef.Initialize(cefSettings, performDependencyCheck: true);
			}
			else
			{
				cefSettings.Locale = uiCultureName;

				Cef.Initialize(cefSettings, performDependencyCheck: false);

				Log.Info($"The language \"{uiCultureName}\" is not supported by CefSharp. Therefore the dependency check is disabled.");
			}
		}

		private void AppDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			// Runs for exceptions on any thread. An ExceptionObject that is not an Exception logs
			// as an empty value, and non-terminating exceptions are only logged.
			Log.Fatal($"AppDomainUnhandledException occured: {e.ExceptionObject as Exception}");

			if (!e.IsTerminating)
			{
				return;
			}

			Log.Fatal("Application is terminating");
			Log.Fatal("Trying to send GptShutdownEvent");
			// If either the service locator or the aggregator is null, the shutdown event is
			// simply not published.
			var serviceLocator = ServiceLocator.Current;

			var eventAggregator = serviceLocator?.GetInstance<IEventAggregator>();

			eventAggregator?.GetEvent<GptShutdownEvent>()
							.Publish(new ShutdownEventArgs());
		}

		private void AppDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
		{
			try
			{
				Log.Error(e.Exception);

				// Binder errors from dynamic calls are logged and then marked handled, so the
				// application keeps running.
				var ex = e.Exception as Microsoft.CSharp.RuntimeBinder.RuntimeBinderException;
				if (ex != null)
				{
					e.Handled = true;
					return;
				}

				// Walks the inner chain, but not the top exception itself, looking for a
				// ServiceConnectorException. The first one found is shown localized, the selection
				// is reset through ResetSelectionEvent, and the exception is handled.
				var inner = e.Exception.InnerException;
				while (inner != null)
				{
					if (inner is ServiceConnectorException)
					{
						DisplayLocalizedException(inner);
						ServiceLocator.Current.GetInstance<IEventAggregator>().GetEvent<ResetSelectionEvent>()?.Publish(null);
						e.Handled = true;
						return;
					}

					inner = inner.InnerException;
				}

				// Only the top-level exception is tested for ExpectedException; one nested deeper
				// falls through to the fatal path.
				if (e.Exception is ExpectedException)
				{
					DisplayLocalizedException(e.Exception);
					e.Handled = true;
					return;
				}

				// Any other exception is fatal. After the modal dialog the handler is detached, so
				// exceptions raised while windows close are not dispatched here again, and then
				// every open window is closed.
				ShowExceptionDialog(e.Exception, MainWindow);
				Shutdown();
				DispatcherUnhandledException -= AppDispatcherUnhandledException;
				e.Handled = true;
				foreach (var window in Windows)
				{
					((Window)window).Close();
				}
			}
			catch (Exception exc)
			{
				// Errors inside the handler are only logged, so handling never throws back into
				// the dispatcher.
				Log.Error("Dispatching unhandeled exception failed", exc);
			}
		}

		private void DisplayLocalizedException(Exception inner)
		{
			// ShowUserInformationDialog reads the first six entries of the localized strings.
			var informationStrings = ExceptionLocalizer.Localize(inner);

			ShowUserInformationDialog(informationStrings);
		}

		private void CreateInitalLanguageSettings()
		{
			// Builds the HKLM path of the installer key from the assembly's company attribute and
			// short version. 64-bit systems use the WOW6432Node path, while 32-bit systems use the
			// plain Software path.
			var uninstallRegKeyName = SafeString.Format(
				@"Software\WOW6432Node\{0}\Selsatia Project Assistant {1}",
				((AssemblyCompanyAttribute)Attribute.GetCustomAttribute(
					Assembly.GetExecutingAssembly(), typeof(AssemblyCompanyAttribute), false)).Company,
					ComponentVersions.Obvobex.ToShortString());
			if (!Environment.Is64BitOperatingSystem)
			{
				uninstallRegKeyName = SafeString.Format(
					@"Software\{0}\Selsatia Project Assistant {1}",
					((AssemblyCompanyAttribute)Attribute.GetCustomAttribute(
						Assembly.GetExecutingAssembly(), typeof(AssemblyCompanyAttribute), false)).Company,
					ComponentVersions.Obvobex.ToShortString());
			}
			// Queued rather than logged, because logging is not configured yet when the
			// constructor runs.
			LogCache.Add(log => log.InfoFormat("Trying to obtain LCID from " + uninstallRegKeyName));
			var regKey = Registry.LocalMachine.OpenSubKey(uninstallRegKeyName);
			if (regKey != null)
			{
				try
				{
					// InitialLCID must be an integer naming a known culture, e.g. 1031 gives
					// "de-DE". A failed cast or no matching culture throws and falls back to the
					// Initiallanguage setting, while a missing value leaves CurrentLanguage
					// unchanged.
					var initialLCID = regKey.GetValue("InitialLCID");
					if (initialLCID != null)
					{
						var enCulture = CultureInfo.GetCultures(CultureTypes.AllCultures).First(ci => ci.LCID == (int)initialLCID);
						Settings.Default.CurrentLanguage = enCulture.Name;
					}
				}
				catch (Exception)
				{
					Settings.Default.CurrentLanguage = global::Selsatia.Sollemex.Properties.Settings.Default.Initiallanguage;
				}
			}
			else
			{
				Settings.Default.CurrentLanguage = global::Selsatia.Sollemex.Properties.Settings.Default.Initiallanguage;
				LogCache.Add(log => log.InfoFormat("Didn't found InitLanguage"));
			}

			// Stamping the current time means the registry is read again only after the executable
			// file is written later.
			Settings.Default.DateOfLastInitLanguageSet = DateTime.Now;
			Settings.Default.Save();
		}

		private void HandleLanguageSettings()
		{
			CultureInfoHelper.SetSystemCulture(CultureInfo.CurrentUICulture);

			Assembly executingAssembly = Assembly.GetEntryAssembly();
			if (executingAssembly != null)
			{
				var file = new FileInfo(executingAssembly.Location);
				// When the executable file is newer than the stored stamp, e.g. after it is
				// replaced, the initial language is read again from the registry.
				var dateTime = file.LastWriteTime.Ticks;

				var dateOfLastInitLanguageSet = Settings.Default.DateOfLastInitLanguageSet.Ticks;
				if (dateTime > dateOfLastInitLanguageSet)
				{
					CreateInitalLanguageSettings();
				}
			}
			else
			{
				throw new Exception("Failed to get assembly location.");
			}

			var currentLanguage = Settings.Default.CurrentLanguage;

			// Falls back to "en" when no language is stored or when the stored name is not a valid
			// culture.
			var culture = new CultureInfo("en");

			try
			{
				if (!string.IsNullOrEmpty(currentLanguage))
				{
					culture = new CultureInfo(currentLanguage);
				}
			}
			catch (Exception)
			{
				culture = new CultureInfo("en");
			}

			Thread.CurrentThread.CurrentUICulture = culture;
			Thread.CurrentThread.CurrentCulture = culture;

			CultureInfoHelper.SetUiCulture(culture);
		}

		private void HandleApplicationSettings()
		{
			// Copies five values from this assembly's settings into the Fundament settings at
			// every start; nothing is saved here.
			Sollemex.Fundament.Properties.Settings.Default.ReleaseInformationUrl = global::Selsatia.Sollemex.Properties.Settings.Default.ReleaseInformationUrl;
			Sollemex.Fundament.Properties.Settings.Default.OBVOBEXReleaseNotesUrl = global::Selsatia.Sollemex.Properties.Settings.Default.OBVOBEXReleaseNotesUrl;
			Sollemex.Fundament.Properties.Settings.Default.DevicePackagesReleaseNotesUrl = global::Selsatia.Sollemex.Properties.Settings.Default.DevicePackagesReleaseNotesUrl;
			Sollemex.Fundament.Properties.Settings.Default.SdaTimeout = global::Selsatia.Sollemex.Properties.Settings.Default.SdaTimeout;
			Sollemex.Fundament.Properties.Settings.Default.IgnoreProxyForDeviceCommunication = global::Selsatia.Sollemex.Properties.Settings.Default.IgnoreProxyForDeviceCommunication;
		}

		private void HandleStartUpArguments(StartupEventArgs e)
		{
			// The StartupEventArgs are kept in Application.Properties under "StartUpArguments" for
			// code that runs later, such as the bootstrapper.
			Properties["StartUpArguments"] = e;
		}

		private void RestartSollemex()
		{
			// Starts a new instance of the entry assembly's main module while this instance keeps
			// running; a null entry assembly is only logged.
			Assembly executingAssembly = Assembly.GetEntryAssembly();
			if (executingAssembly != null)
			{
				var pros = new Process();
				var startinformation = new ProcessStartInfo(executingAssembly.ManifestModule.FullyQualifiedName);

				startinformation.WindowStyle = ProcessWindowStyle.Normal;
				pros.StartInfo = startinformation;
				pros.Start();
			}
			else
			{
				Log.Error("Failed to get assembly for restart.");
			}
		}

		private void ShowExceptionDialog(Exception exception, Window parentWindow)
		{
			// A shell-window parent is disabled rather than closed. Every other window, except
			// exception dialogs and designer windows, is closed before the modal dialog opens.
			var dialog = new UnhandledExceptionDialog();
			if (parentWindow != null)
			{
				dialog.Owner = parentWindow;
				if (parentWindow is CustomControls.SelsatiaWindowShell)
				{
					parentWindow.IsEnabled = false;
				}
			}
			// A window type without a FullName is treated as a designer window and left open.
			var windows = Current.Windows.Cast<Window>()
				.Where(window => !(window is CustomControls.SelsatiaWindowShell) && !(window is UnhandledExceptionDialog) && !(window.GetType().FullName?.StartsWith("Microsoft.VisualStudio.DesignTools") ?? true));

			foreach (var parentWindowFromList in windows)
			{
				parentWindowFromList.Close();
			}

			dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
			dialog.ShowInTaskbar = false;
			Log.Error(SafeString.Format("{0} was shown because {1} was not handled.", dialog.GetType().Name, exception.GetType().Name));
			dialog.ShowDialog();
		}

		private void ShowUserInformationDialog(string[] informationStrings)
		{
			// Shown modally over the main window. informationStrings must hold at least six
			// entries, or the indexing below throws IndexOutOfRangeException.
			Window dialog = new UserInformation();
			dialog.Owner = MainWindow;
			dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
			dialog.ShowInTaskbar = false;

			dialog.DataContext = new ViewModel.UserInformationViewModel
			{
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
