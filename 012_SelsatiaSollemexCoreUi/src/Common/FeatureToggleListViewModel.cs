/*
 * Lists every runtime feature toggle together with a fixed set of debug toggle names, and writes
 * an edited value back into the executable's configuration file. The constructor concatenates
 * FeatureToggle.Instance.AllFeatures with the debug defaults, reduces the sequence to one entry
 * per key and sorts the bound view by key. SaveFeature gets the new value as its command parameter
 * but takes the key from SelectedFeature, so the view must set the selection before running the
 * command. Each save reloads, edits and rewrites the whole XML file, and the Features dictionary
 * shown in the view is not updated by it.
 */
using Selsatia.Sollemex.Core.Contracts;
using Prism.Regions;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Mvvm;
using System.Windows;
using System.Xml.Linq;
using System.Configuration;
using Selsatia.Sollemex.Universal.FeatureToggles;
using System.Windows.Input;
using Selsatia.Sollemex.Universal.Extensions;

namespace Selsatia.Sollemex.Core.Ui.Common
{
    public class FeatureToggleListViewModel : NotifyBindableBase, IFeatureToggleListViewModel
    {
        private readonly IViewController viewController;
        private readonly string fileName;
        /// <summary>
        /// Each of these names is listed as false so the toggle still shows up when the runtime
        /// toggles do not define it; in the concatenation these entries come after the runtime
        /// ones.
        /// </summary>
        private readonly Dictionary<string, bool> debugFeatures = new Dictionary<string, bool>
            {
                {"SingleLogicNodeUpdate", false},
                {"GdsApiPrettyCommunication", false},
                {"simulation", false},
                {"enableSettingTimeInSimulation", false},
                {"simulationButtonFeatureToggle", false},
                {"ShowTestControls", false},
                {"HideInRelease", false},
                {"mockFirmwareUpdateService", false},
                {"ShowAdditionalDataPointProperties", false},
                {"LogicalNameIsEditable", false},
                {"ShowDataPointPopupOnDragAndDrop", false},
                { "ShowDeleteDatabaseButton", false},
                { "UseShowModal", false},
                { "ShowTimerHelpText", false},
                { "NoMaxNumberOfDeviceRestictions", false},
                { "UseAlternativeAlarmComponentsRestriction", false},
                { "ShowProjectId", false},
                { "ShowTimerAndScenesAdvancedOptions", false},
                { "ShowMoreInformationOnReport", false},
                { "IgnoreDeviceFeaturesFromDevicePackage", false},
                { "ShowAllDeviceStates", false},
                { "ShowAs2SecondReleaseFeatures", false},
                { "CustomizablePortalHyperLink", false},
                { "ShowAllSourcesInComponentConnectionView", false},
                { "ShowChannelReferenceNames", false},
                { "ShowChannelsAndChannelRefsInBuildingStructure", false},
                { "UseEnhancedDcsLines", false},
                { "ShowEditConfigurationTimeEstimate", false},
                { "AlwaysShowFunctionDataConnection", false},
                { "DuplicateAvailableDevices", false},
                { "ShowSmartIndices", false},
                { "AllowGdsIseNamespace", false},
                { "AllowEditFunctionTimerSettings", false},
                { "ShowIseDevices", false},
                { "ShowGOne", false},
                { "EnableSdaForGone", false},
                { "EnableDcsForGone", false},
                { "EnableDataPointViewForGone", false},
                { "ReleaseCommissioningViewInCriticalSection", false},
                { "SkipMerge", false},
                { "SkipPostCommissioningMerge", false},
                { "SkipPostCommissioningBackup", false},
                { "ShowInvalidDevicesInUpdateCenter", false},
                { "ShowSmartHomeAppTile", false},
                { "ConnectToRcSDA", false},
                { "ForceOverwriteBackupProject", false},
                { "ShowScanButtonForLegacyQrCode", false},
            };

        public Dictionary<string, bool> Features { get; }
        public ICommand SaveFeature { get; }
        public ICommand CloseViewCommand { get; }
        public KeyValuePair<string, bool> SelectedFeature
        {
            get => Get<KeyValuePair<string, bool>>("SelectedFeature");
            set => Set(value,"SelectedFeature");
        }

        public FeatureToggleListViewModel(IViewController viewController)
        {
            this.viewController = viewController;

            // DistinctBy leaves one pair per key, which ToDictionary needs because it throws on
            // duplicate keys.
            Features = FeatureToggle.Instance.AllFeatures.Concat(debugFeatures).DistinctBy(kvp => kvp.Key).ToDictionary(d => d.Key, d => d.Value);

            // The dictionary itself has no order, so sorting is applied to the default collection
            // view that WPF bindings use for this same instance, e.g.
            // "AllowEditFunctionTimerSettings" is listed before "ShowGOne".
            CollectionViewSource.GetDefaultView(Features).SortDescriptions.Add(new SortDescription("Key", System.ComponentModel.ListSortDirection.Ascending));

            CloseViewCommand = new RelayCommand(CloseViewCommandExecute);
            SaveFeature = new RelayCommand(SaveFeatureExecute);

            // ConfigurationUserLevel.None selects the application-wide .config file next to the
            // executable, not a per-user file.
            fileName = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).FilePath;
        }

        private void SaveFeatureExecute(object newFeatureValue)
        {
            // The parameter must be non-null; its ToString text, e.g. "True" for a bool, is
            // written unchanged as the isEnabled attribute.
            UpdateConfigKey(SelectedFeature.Key, newFeatureValue.ToString());
        }

        private void CloseViewCommandExecute(object obj)
        {
            viewController.CloseFeatureToggle();
        }

        private void UpdateConfigKey(string strKey, string newValue)
        {
            var xml = XDocument.Load(fileName);
            // SingleOrDefault searches the whole document and throws if more than one "features"
            // element exists anywhere.
            var xelem = xml.Descendants().SingleOrDefault(element => element.Name == "features");

            if (xelem == null)
            {
                xelem = new XElement("features");
                // The null-conditional skips the Add when there is no "configuration" element, in
                // which case the new element stays detached from the document that is later saved.
                xml.Descendants().SingleOrDefault(element => element.Name == "configuration")?.Add(xelem);
            }
            bool oldValueFound = false;
            // Descendants also visits nested elements, and every element whose name attribute
            // matches is updated, not only the first.
            foreach (var el in xelem.Descendants())
            {
                var fn = el.Attribute("name");

                if (fn?.Value == strKey)
                {
                    el.SetAttributeValue("isEnabled", newValue);
                    oldValueFound = true;
                }

            }
            if (!oldValueFound)
            {
                // For key "ShowGOne" and value "True" this appends <feature name="ShowGOne"
                // isEnabled="True" /> under the features element.
                xelem.Add(new XElement("feature", new XAttribute("name", strKey), new XAttribute("isEnabled", newValue)));
            }
            try
            {
                // Only access-denied errors are caught and shown in a message box; any other save
                // failure propagates to the command's caller.
                xml.Save(fileName);
            }
            catch (UnauthorizedAccessException ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

    }
}
