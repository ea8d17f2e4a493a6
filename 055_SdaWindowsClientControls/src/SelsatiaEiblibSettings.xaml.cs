/*
 * WPF user control code-behind whose only logic is loading its companion XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace SdaWindowsClient.Controls
{
    /// <summary>
    /// Interaction logic for SelsatiaEiblibSettings.xaml
    /// </summary>
    public partial class SelsatiaEiblibSettings : UserControl
    {
        public SelsatiaEiblibSettings()
        {
            // Named child elements stay null until this call returns.
            InitializeComponent();
        }
    }
}
