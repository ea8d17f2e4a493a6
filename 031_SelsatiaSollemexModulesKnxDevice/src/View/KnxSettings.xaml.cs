/*
 * Hosts the KNX settings XAML as a user control, optionally bound to a settings view model.
 */
using System.Windows;
using System.Windows.Controls;
using Selsatia.Sollemex.Modules.KnxDevices.ViewModels;

namespace Selsatia.Sollemex.Modules.KnxDevices.View
{
    /// <summary>
    /// Interaction logic for KnxSettings.xaml
    /// </summary>
    public partial class KnxSettings : UserControl
    {
        public KnxSettings()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to the default constructor so InitializeComponent runs before DataContext is
        /// assigned.
        /// </summary>
        public KnxSettings(KnxSettingsViewModel viewModel) : this()
        {
            DataContext = viewModel;
        }
    }
}
