namespace Selsatia.Sollemex.Core.Commissioning.DualTec.Views
{
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Controls;
    using Selsatia.Sollemex.CustomControls;

    /// <summary>
    /// Interaction logic for DualTecDetachDialog.xaml.
    /// </summary>
    public partial class DualTecDetachDialog : SelsatiaWindow
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DualTecDetachDialog"/> class.
        /// </summary>
        public DualTecDetachDialog()
        {
            // Builds the header, content and footer layout from the XAML; the dialog has no
            // further logic of its own.
            this.InitializeComponent();
        }
    }
}
