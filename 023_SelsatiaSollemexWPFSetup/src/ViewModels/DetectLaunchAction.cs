/*
 * Derives the bootstrapper launch action and an upgrade flag from detection events for one package
 * id. The public constructor subscribes to the bootstrapper's detect events, and the handlers then
 * fill the backing fields during detection. The values only mean something after detection has
 * reported that package. The internal constructor fixes the action without subscribing.
 */
using System;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace Selsatia.Sollemex.WPFSetup.ViewModels
{
    public class DetectLaunchAction : NotifyPropertyBase
    {
        private LaunchAction currentLaunchAction;
        private bool upgradeDowngradeDetected;
            
        public bool UpgradeDowngradeDetected
        {
            get { return upgradeDowngradeDetected; }
            set { upgradeDowngradeDetected = value; OnPropertyChanged("UpgradeDowngradeDetected"); }
        }

        public LaunchAction CurrentLaunchAction
        {
            get { return currentLaunchAction; }
            set { currentLaunchAction = value; OnPropertyChanged("LaunchAction"); }
        }

        public DetectLaunchAction(BootstrapperApplication model)
        {
            model.DetectPackageComplete += new EventHandler<DetectPackageCompleteEventArgs>(Model_DetectPackageComplete);
            model.DetectRelatedMsiPackage += new EventHandler<DetectRelatedMsiPackageEventArgs>(Model_DetectRelatedMsiPackage);
        }

        /// <summary>
        /// Sets the action directly and subscribes to nothing, so UpgradeDowngradeDetected stays
        /// false.
        /// </summary>
        internal DetectLaunchAction(LaunchAction action)
        {
            currentLaunchAction = action;
        }

        /// <summary>
        /// A downgrade, minor update or major upgrade of the package sets the flag. Any other
        /// operation leaves it unchanged, and nothing here resets it to false.
        /// </summary>
        private void Model_DetectRelatedMsiPackage(object sender, DetectRelatedMsiPackageEventArgs e)
        {
            if (e.PackageId != "SelsatiaProjectAssistantSetupMSI")
                return;

            switch (e.Operation)
            {
                case RelatedOperation.Downgrade:
                    upgradeDowngradeDetected = true;
                    break;
                case RelatedOperation.MinorUpdate:
                    upgradeDowngradeDetected = true;
                    break;
                case RelatedOperation.MajorUpgrade:
                    upgradeDowngradeDetected = true;
                    break;
            }
        }

        /// <summary>
        /// Absent gives Install, Present gives Uninstall and Superseded gives Unknown, while other
        /// states keep the previous action. The field is written, not the property.
        /// </summary>
        private void Model_DetectPackageComplete(object sender, DetectPackageCompleteEventArgs e)
        {
            if (e.PackageId != "SelsatiaProjectAssistantSetupMSI")
                return;

            switch (e.State)
            {
                case PackageState.Absent:
                    currentLaunchAction = LaunchAction.Install;
                    break;
                case PackageState.Present:
                    currentLaunchAction = LaunchAction.Uninstall;
                    break;
                case PackageState.Superseded:
                    currentLaunchAction = LaunchAction.Unknown;
                    break;
            }
        }
    }
}
