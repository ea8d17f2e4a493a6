using System;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Selsatia.Sollemex.WPFSetup.Properties;
using Selsatia.Sollemex.WPFSetup.Views;

namespace Selsatia.Sollemex.WPFSetup.ViewModels
{
    /// <summary>
    /// The setup's steps, in the order the window shows them.
    /// </summary>
    public enum SetupStep
    {
        Start,
        InstallLocation,
        Licence,
        Progress,
        Error,
        MessageAndExit
    }

    /// <summary>
    /// Drives the setup window: which view it shows, and when the engine plans and applies the
    /// detected launch action.
    /// </summary>
    public class MainViewModel : NotifyPropertyBase
    {
        private readonly BootstrapperApplication model;
        private readonly Action<LogLevel, string> loggerAction;
        private readonly Action<LaunchAction> installAction;
        private SetupStep step;
        private object currentView;
        private ErrorEventArgs error;
        private string message;

        /// <summary>
        /// Built before detection runs, so the detection results reach DetectLaunchAction.
        /// </summary>
        public MainViewModel(BootstrapperApplication model, Action<LogLevel, string> loggerAction, Action<LaunchAction> installAction, bool obvobexIsRunning)
        {
            this.model = model;
            this.loggerAction = loggerAction;
            this.installAction = installAction;
            DetectLaunchAction = new DetectLaunchAction(model);
            ProgressViewModel = new ProgressViewModel(model);
            model.PlanComplete += Model_PlanComplete;
            model.Error += (sender, e) => error = e;

            if (obvobexIsRunning)
                ShowMessage(Resources.ObvobexIsRunningMessage);
        }

        public DetectLaunchAction DetectLaunchAction { get; }

        public ProgressViewModel ProgressViewModel { get; }

        public SetupStep Step
        {
            get { return step; }
            private set
            {
                step = value;
                currentView = null;
                OnPropertyChanged("Step");
                OnPropertyChanged("CurrentView");
            }
        }

        /// <summary>
        /// The view of the current step. It is built on the first read, which the window's binding
        /// makes on the UI thread.
        /// </summary>
        public object CurrentView
        {
            get { return currentView ?? (currentView = CreateView()); }
        }

        public void Next()
        {
            if (step == SetupStep.Start || step == SetupStep.InstallLocation)
                Step = step + 1;
        }

        public void Previous()
        {
            if (step == SetupStep.InstallLocation || step == SetupStep.Licence)
                Step = step - 1;
        }

        /// <summary>
        /// The licence is accepted: the engine plans the detected launch action.
        /// </summary>
        public void Confirm()
        {
            if (step != SetupStep.Licence)
                return;

            loggerAction(LogLevel.Standard, "Planning " + DetectLaunchAction.CurrentLaunchAction);
            Step = SetupStep.Progress;
            installAction(DetectLaunchAction.CurrentLaunchAction);
        }

        /// <summary>
        /// Ends the dispatcher loop of BootstrapperApp.Run, which then tells the engine to quit.
        /// </summary>
        public void Close()
        {
            BootstrapperApp.BootstrapperDispatcher.InvokeShutdown();
        }

        /// <summary>
        /// After apply, a failed status shows the error, else the closing message.
        /// </summary>
        public void ShowNextView(object sender, ApplyCompleteEventArgs args)
        {
            loggerAction(LogLevel.Standard, "Apply complete: 0x" + args.Status.ToString("X8"));
            if (args.Status < 0)
                Step = SetupStep.Error;
            else
                ShowMessage(Resources.FinishedMessage);
        }

        private void Model_PlanComplete(object sender, PlanCompleteEventArgs e)
        {
            if (e.Status < 0)
                Step = SetupStep.Error;
            else
                model.Engine.Apply(IntPtr.Zero);
        }

        private void ShowMessage(string text)
        {
            message = text;
            Step = SetupStep.MessageAndExit;
        }

        private object CreateView()
        {
            switch (step)
            {
                case SetupStep.InstallLocation:
                    return new InstallLocationView(this);
                case SetupStep.Licence:
                    return new LicenceView(this);
                case SetupStep.Progress:
                    return new ProgressView(ProgressViewModel);
                case SetupStep.Error:
                    return new ErrorView(error);
                case SetupStep.MessageAndExit:
                    return new MessageAndExitView(message, null, null, Resources.SetupTitle);
                default:
                    return new StartView(this);
            }
        }
    }
}
