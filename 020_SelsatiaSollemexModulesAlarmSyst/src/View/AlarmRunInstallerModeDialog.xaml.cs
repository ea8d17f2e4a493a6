using System.Windows;
using Selsatia.Sollemex.CustomControls;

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

            // The null-conditional covers the case where no main window exists yet; the dialog
            // then has no icon.
            Icon = Application.Current.MainWindow?.Icon;
        }

        #endregion
    }
}
