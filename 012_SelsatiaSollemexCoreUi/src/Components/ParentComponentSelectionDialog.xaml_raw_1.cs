using System.Windows;

namespace Selsatia.Sollemex.Core.Ui.Components
{
    /// <summary>
    /// Interaction logic for ParentComponentSelectionDialog
    /// </summary>
    public partial class ParentComponentSelectionDialog
    {
        public ParentComponentSelectionDialog()
        {
            InitializeComponent();

            // The main window may be absent, in which case the dialog keeps no icon.
            Icon = Application.Current.MainWindow?.Icon;
        }
    }
}
