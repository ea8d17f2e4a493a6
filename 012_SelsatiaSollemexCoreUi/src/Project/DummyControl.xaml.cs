/*
 * User control with no behavior of its own; its constructor only loads the XAML markup.
 */
using System.Windows.Controls;

namespace Selsatia.Sollemex.Core.Ui.Project
{
    /// <summary>
    /// Interaktionslogik für DummyControl.xaml
    /// </summary>
    public partial class DummyControl : UserControl
    {
        public DummyControl()
        {
            InitializeComponent();
        }
    }
}
