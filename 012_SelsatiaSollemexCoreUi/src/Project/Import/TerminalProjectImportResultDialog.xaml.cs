namespace Selsatia.Sollemex.Core.Ui.Project.Import
{
    using System.Windows;
    using CustomControls;

    /// <summary>
    /// Defines the <see cref="TerminalProjectImportResultDialog" />
    /// </summary>
    public partial class TerminalProjectImportResultDialog : SelsatiaWindow
    {
        /// <summary>
        /// Defines the <see cref="TerminalProjectImportResultDialog" />
        /// </summary>
        public TerminalProjectImportResultDialog()
        {
            InitializeComponent();

            // Takes the main window's icon; with no main window the icon remains null.
            this.Icon = Application.Current.MainWindow?.Icon;
        }
    }
}
