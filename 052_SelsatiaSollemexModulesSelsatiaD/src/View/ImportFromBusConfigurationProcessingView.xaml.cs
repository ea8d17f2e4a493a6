using System.Windows.Controls;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.View
{
    /// <summary>
    /// Content view of the import-from-bus processing screen (registered as "ImportFromBusConfigurationProcessingView").
    /// </summary>
    public partial class ImportFromBusConfigurationProcessingView : UserControl
    {
        public ImportFromBusConfigurationProcessingView()
        {
            InitializeComponent();
        }
    }
}
