using System.Windows;

using Selsatia.Sollemex.Core.Contracts.Buildings.ViewModel;

namespace Sollemex.LegacyModule.Building.View
{
    /// <summary>
    /// Interaction logic for deviceStructureDialog.xaml
    /// </summary>
    public partial class DeviceStructureDialog
    {
        #region Constructors

        /// <summary>
        ///   The window for create a device structure.
        /// </summary>
        /// <param name="viewmodel"> structure view model </param>
        public DeviceStructureDialog( IDeviceStructuredViewModel viewmodel )
        {
            this.InitializeComponent();

            this.DataContext = viewmodel;

            // Copies the main window's icon, so Application.Current.MainWindow must be set when
            // this dialog is created.
            this.Icon = Application.Current.MainWindow.Icon;
        }

        #endregion
    }
}
