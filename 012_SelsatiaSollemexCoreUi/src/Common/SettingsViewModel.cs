using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Ui.Interfaces.Common;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using Selsatia.Sollemex.Universal.Mvvm;
using UniversalSettings = Selsatia.Sollemex.Universal.Properties.Settings;

namespace Selsatia.Sollemex.Core.Ui.Common
{
    /// <summary>
    /// The settings dialog's state: the configuration service addresses, the user name and the data point display
    /// style come from the settings model; the language is the stored UI culture, chosen among the cultures the
    /// program ships resources for. A changed language takes effect after a restart, which the restart dialog offers.
    /// </summary>
    public class SettingsViewModel : NotifyBindableBase, ISettingsViewModel
    {
        private const string ResourcesSatellite = "Sollemex.Resources.resources.dll";

        private readonly ISettingsModel settingsModel;
        private readonly Lazy<IViewController> viewController;

        public SettingsViewModel(ISettingsModel settingsModel, Lazy<IViewController> viewController)
        {
            this.settingsModel = settingsModel;
            this.viewController = viewController;
            ServiceUris = new ObservableCollection<string>(settingsModel.ServiceUris ?? Enumerable.Empty<string>());
            var baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            Languages = new ObservableCollection<string>(Directory.GetDirectories(baseDirectory)
                .Where(directory => File.Exists(Path.Combine(directory, ResourcesSatellite)))
                .Select(Path.GetFileName)
                .Union(new[] { UniversalSettings.Default.CurrentLanguage })
                .Where(name => !string.IsNullOrEmpty(name))
                .OrderBy(name => name, StringComparer.OrdinalIgnoreCase));
        }

        public ObservableCollection<string> ServiceUris { get; }

        public string ServiceUri
        {
            get => settingsModel.ServiceUri;
            set
            {
                settingsModel.ServiceUri = value;
                OnPropertyChanged();
            }
        }

        public DataPointDisplayStyleEnum DataPointDisplayStyle => settingsModel.DataPointDisplayStyle;

        public string NewServiceUrl { get => Get<string>(); set => Set(value); }

        public ObservableCollection<string> Languages { get; }

        public int CurrentLanguageIndex
        {
            get => Languages.IndexOf(UniversalSettings.Default.CurrentLanguage);
            set
            {
                if (value < 0 || value >= Languages.Count || value == CurrentLanguageIndex)
                {
                    return;
                }
                UniversalSettings.Default.CurrentLanguage = Languages[value];
                UniversalSettings.Default.Save();
                OnPropertyChanged();
                viewController.Value.ShowLanguageRestartDialog();
            }
        }

        public string UserName
        {
            get => settingsModel.UserName;
            set
            {
                settingsModel.UserName = value;
                OnPropertyChanged();
            }
        }
    }
}
