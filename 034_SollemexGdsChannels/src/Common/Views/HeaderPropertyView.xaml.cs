/*
 * Code-behind for a user control whose constructor only loads its XAML content; no further logic
 * is defined here.
 */
using System.Windows;
using System.Windows.Controls;

namespace Sollemex.GdsChannels.Common.Views
{
    /// <summary>
    /// Interaction logic for HeaderPropertyView.xaml
    /// </summary>
    public partial class HeaderPropertyView : UserControl
    {
        public HeaderPropertyView()
        {
            InitializeComponent();
        }
    }
}
