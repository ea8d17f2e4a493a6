using System.Collections.Generic;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Selsatia.Sollemex.WPFSetup.ViewModels;
using Xunit;

namespace Selsatia.Sollemex.WPFSetup.Tests
{
    /// <summary>
    /// Raises the engine's events as the Burn host would; no view (WPF) is built under Mono.
    /// </summary>
    public class SetupTests
    {
        private const string Msi = "SelsatiaProjectAssistantSetupMSI";

        private class Host : BootstrapperApplication
        {
            protected override void Run() { }
            public void Detected(string id, PackageState state) => OnDetectPackageComplete(new DetectPackageCompleteEventArgs(id, 0, state));
            public void Related(string id, RelatedOperation op) => OnDetectRelatedMsiPackage(new DetectRelatedMsiPackageEventArgs(id, "{P}", true, 0, op));
            public void Progress(int percent) => OnProgress(new ProgressEventArgs(percent, percent));
            public void Failed(string text) => OnError(new ErrorEventArgs(ErrorType.WindowsInstaller, Msi, 5, text, 0, new string[0], 0));
            public void Planned(int status) => OnPlanComplete(new PlanCompleteEventArgs(status));
            public void Applied(int status) => OnApplyComplete(new ApplyCompleteEventArgs(status, ApplyRestart.None));
        }

        private readonly Host host = new Host();
        private readonly List<LaunchAction> planned = new List<LaunchAction>();

        private MainViewModel Start(bool obvobexIsRunning)
        {
            // Wired as BootstrapperApp.Run wires it.
            var vm = new MainViewModel(host, (l, s) => { }, planned.Add, obvobexIsRunning);
            host.ApplyComplete += (sender, args) => vm.ShowNextView(sender, args);
            return vm;
        }

        [Fact]
        public void RunningProgramStopsTheSetupAtTheMessage()
        {
            var vm = Start(true);
            vm.Next();
            vm.Confirm();
            Assert.Equal(SetupStep.MessageAndExit, vm.Step);
            Assert.Empty(planned);
        }

        [Fact]
        public void DetectionGivesTheLaunchActionAndFlagsUpgrades()
        {
            var detect = Start(false).DetectLaunchAction;
            host.Detected(Msi, PackageState.Absent);
            Assert.Equal(LaunchAction.Install, detect.CurrentLaunchAction);
            host.Detected("Other", PackageState.Present);
            host.Related("Other", RelatedOperation.MajorUpgrade);
            Assert.Equal(LaunchAction.Install, detect.CurrentLaunchAction);
            Assert.False(detect.UpgradeDowngradeDetected);
            host.Detected(Msi, PackageState.Present);
            host.Related(Msi, RelatedOperation.None);
            Assert.Equal(LaunchAction.Uninstall, detect.CurrentLaunchAction);
            Assert.False(detect.UpgradeDowngradeDetected);
            host.Related(Msi, RelatedOperation.Downgrade);
            Assert.True(detect.UpgradeDowngradeDetected);
            host.Detected(Msi, PackageState.Superseded);
            Assert.Equal(LaunchAction.Unknown, detect.CurrentLaunchAction);
        }

        [Fact]
        public void InstallRunsFromStartThroughLicenceToTheClosingMessage()
        {
            var vm = Start(false);
            host.Detected(Msi, PackageState.Absent);
            vm.Confirm();
            Assert.Empty(planned);
            vm.Next();
            vm.Next();
            Assert.Equal(SetupStep.Licence, vm.Step);
            vm.Confirm();
            Assert.Equal(LaunchAction.Install, Assert.Single(planned));
            Assert.Equal(SetupStep.Progress, vm.Step);
            host.Progress(40);
            Assert.Equal(40, vm.ProgressViewModel.Percentage);
            host.Applied(0);
            Assert.Equal(SetupStep.MessageAndExit, vm.Step);
        }

        [Fact]
        public void FailedPlanOrApplyShowsTheError()
        {
            var vm = Start(false);
            host.Planned(unchecked((int)0x80070005));
            Assert.Equal(SetupStep.Error, vm.Step);
            vm = Start(false);
            host.Failed("disk full");
            host.Applied(unchecked((int)0x80070070));
            Assert.Equal(SetupStep.Error, vm.Step);
        }
    }
}
