/*
 * Window code-behind whose constructor only builds the layout from its XAML markup via
 * InitializeComponent.
 */
using System.Windows.Controls;
using Selsatia.Sollemex.CustomControls;

namespace Selsatia.Sollemex.Core.Ui.Device
{
    public partial class ProcessingView : SelsatiaWindow
    {
        public ProcessingView()
        {
            InitializeComponent();
        }
    }
}
