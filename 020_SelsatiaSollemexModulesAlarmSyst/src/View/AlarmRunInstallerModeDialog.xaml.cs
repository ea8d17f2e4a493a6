/*
 * A dialog window whose Run Test and Close buttons forward to the IAlarmRunInstallerModeViewModel
 * expected in DataContext. It takes its icon from the application's main window.
 */
using System.Windows;
using Selsatia.Sollemex.CustomControls;
using Selsatia.Sollemex.Modules.AlarmSystem.ViewModel;

namespace Selsatia.Sollemex.Modules.AlarmSystem.View
{
    /// <summary>
    /// Interaction logic for AlarmRunInstallerModeDialog.xaml
    /// </summary>
    public partial class AlarmRunInstallerModeDialog : SelsatiaWindow
    {
        #region [Constructor]

        public AlarmRunInstallerModeDialog()
        {
            InitializeComponent();

            // When there is no main window, `?.` leaves Icon null.
            Icon = Application.Current.MainWindow?.Icon;
        }

        #endregion

        /// <summary>
        /// DataContext must be set to an IAlarmRunInstallerModeViewModel before the buttons are
        /// used, because both handlers cast it directly.
        /// </summary>
        private void RunTestClick(object sender, RoutedEventArgs e)
        {
            ((IAlarmRunInstallerModeViewModel)DataContext).RunTest();
        }

        private void CloseDialogClick(object sender, RoutedEventArgs e)
        {
            ((IAlarmRunInstallerModeViewModel)DataContext).CloseDialog();
        }
    }
}
