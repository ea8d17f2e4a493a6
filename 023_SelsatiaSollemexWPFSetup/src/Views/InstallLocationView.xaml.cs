/*
 * Hosts the install-location page and binds it to the view model passed in.
 */
using Selsatia.Sollemex.WPFSetup.ViewModels;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Microsoft.Win32;
using Selsatia.Sollemex.WPFSetup.ResourceDictionaries.CustomControls;

namespace Selsatia.Sollemex.WPFSetup.Views
{
    public partial class InstallLocationView : UserControl
    {
        public InstallLocationView(MainViewModel notifyProperty)
        {
            InitializeComponent();

            // The caller supplies the view model, so state is shared with other holders of it.
            this.DataContext = notifyProperty;
        }
        
    }
}
