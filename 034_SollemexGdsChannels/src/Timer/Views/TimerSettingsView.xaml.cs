/*
 * Code-behind for a user control that only loads its XAML-defined content and sets no DataContext
 * itself.
 */
using System.Windows.Controls;
using Sollemex.GdsChannels.Timer.ViewModels;

namespace Sollemex.GdsChannels.Timer.Views
{
    /// <summary>
    /// Interaction logic for TimerSettingsView.xaml
    /// </summary>
    public partial class TimerSettingsView : UserControl
    {
        public TimerSettingsView()
        {
            InitializeComponent();
        }
    }
}
