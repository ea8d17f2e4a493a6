/*
 * Runs the WPF installer UI inside the WiX bootstrapper. It checks whether the named mutex exists
 * and builds the main view model with callbacks that forward logging and planning to the engine.
 * It then shows the window, starts detection, and pumps the dispatcher until it exits, after which
 * it quits the engine.
 */
using System.Threading;
using System.Windows.Threading;
using Selsatia.Sollemex.WPFSetup.Views;
using Selsatia.Sollemex.WPFSetup.ViewModels;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace Selsatia.Sollemex.WPFSetup
{
    public class BootstrapperApp : BootstrapperApplication
    {
        private const string MutexName = "22421417-19AF-4F96-988E-978E5C9B2DCF";
        private MainViewModel mainViewModel;
        private bool obvobexIsRunning;
        private Mutex mutexObvobexIsRunning;

        public static Dispatcher BootstrapperDispatcher { get; private set; }

        #region Overrides of BootstrapperApplication

        protected override void Run()
        {
            BootstrapperDispatcher = Dispatcher.CurrentDispatcher;

            try
            {
                // OpenExisting throws WaitHandleCannotBeOpenedException when no process holds a
                // mutex by this name, so the catch sets obvobexIsRunning to false.
                mutexObvobexIsRunning = Mutex.OpenExisting(MutexName);
                obvobexIsRunning = (mutexObvobexIsRunning != null);
            }
            catch (WaitHandleCannotBeOpenedException)
            {
                obvobexIsRunning = false;
            }
            mainViewModel = new MainViewModel(this, OnLoggerAction, OnInstallAction, obvobexIsRunning);

            var shell = new MainWindow(mainViewModel);

            // Each ApplyComplete event moves the view model on to its next view.
            ApplyComplete += (sender, args) => mainViewModel.ShowNextView(sender, args);
            shell.Show();

            Engine.Detect();

            // Blocks until the dispatcher shuts down, and only then does Quit run and report exit
            // code 0 to the engine.
            Dispatcher.Run();

            Engine.Quit(0);
        }

        #endregion

        private void OnLoggerAction(LogLevel l, string s)
        {
            Engine.Log(l, s);
        }

        private void OnInstallAction(LaunchAction action)
        {
            Engine.Plan(action);
        }
    }
}
