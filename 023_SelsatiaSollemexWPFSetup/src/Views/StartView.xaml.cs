/*
 * Start screen user control whose bindings resolve against the MainViewModel passed in as its data
 * context.
 */
using System.Windows.Controls;
using Selsatia.Sollemex.WPFSetup.ViewModels;

namespace Selsatia.Sollemex.WPFSetup.Views
{
    public partial class StartView : UserControl
    {
        public StartView(MainViewModel notifyProperty)
        {
            InitializeComponent();
            this.DataContext = notifyProperty;
        }
    }
}
