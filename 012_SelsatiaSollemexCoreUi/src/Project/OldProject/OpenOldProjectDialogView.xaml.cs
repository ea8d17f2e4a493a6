using System.Windows.Controls;

namespace Selsatia.Sollemex.Core.Ui.Project.OldProject
{
    /// <summary>
    ///     Dialog asking whether an old project should be opened
    /// </summary>
    public partial class OpenOldProjectDialogView
    {
        public OpenOldProjectDialogView()
        {
            // Loads the XAML, which binds Open and Cancel to the view model commands.
            InitializeComponent();
        }
    }
}
