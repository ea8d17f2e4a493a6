using System.Windows.Controls;

namespace Selsatia.Sollemex.Core.Ui.Project.Import
{
    /// <summary>
    /// Interaction logic for FileImportProcessingView.xaml
    /// </summary>
    public partial class FileImportProcessingView : UserControl
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public FileImportProcessingView()
        {
            // Loads the XAML layout, which is an empty grid for the processing content.
            InitializeComponent();
        }
    }
}
