/*
 * Edit view model for the component estimation settings. ErrorQuotient and
 * DefaultComponentEstimation pass reads and writes straight through to an
 * IComponentEstimationSettings, and SaveCommand calls its Save. The nested
 * ComponentEstimationSettings implementation backs both values with the application's
 * Settings.Default, so setters change the in-memory settings at once and only Save persists them.
 */
using Selsatia.Sollemex.Core.Commissioning.Properties;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal;
using System.Windows.Input;

namespace Selsatia.Sollemex.Core.Commissioning
{
    public class EditConfigurationEstimationSettingsViewModel : IEditConfigurationEstimationSettingsViewModel
    {
        private readonly IComponentEstimationSettings componentEstimationSettings;

        public EditConfigurationEstimationSettingsViewModel(IComponentEstimationSettings settings)
        {
            this.componentEstimationSettings = settings;
            this.SaveCommand = new RelayCommand(this.Save);
        }

        public ICommand SaveCommand { get; }

        public double ErrorQuotient { get => this.componentEstimationSettings.ErrorQuotient; set => this.componentEstimationSettings.ErrorQuotient = value; }

        public int DefaultComponentEstimation { get => this.componentEstimationSettings.DefaultComponentEstimation; set => this.componentEstimationSettings.DefaultComponentEstimation = value; }

        private void Save(object obj) => this.componentEstimationSettings.Save();

        /// <summary>
        /// Adapter over Settings.Default with no state of its own, so every instance reads and
        /// writes the same shared settings object.
        /// </summary>
        internal class ComponentEstimationSettings : IComponentEstimationSettings
        {
            public double ErrorQuotient { get => Settings.Default.ComponentConfigurationErrorQuotient; set => Settings.Default.ComponentConfigurationErrorQuotient = value; }

            public int DefaultComponentEstimation { get => Settings.Default.ComponentConfigurationDefaultComponentConfigurationEstimationSeconds; set => Settings.Default.ComponentConfigurationDefaultComponentConfigurationEstimationSeconds = value; }

            /// <summary>
            /// Without this call, values set through the properties stay in memory only.
            /// </summary>
            public void Save()
            {
                Settings.Default.Save();
            }
        }
    }
}
