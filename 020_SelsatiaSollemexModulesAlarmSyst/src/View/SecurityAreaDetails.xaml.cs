/*
 * Code-behind that only loads the security area details layout from XAML.
 */
using System.Windows.Controls;

namespace Selsatia.Sollemex.Modules.AlarmSystem.View
{
    public partial class SecurityAreaDetails : UserControl
    {
        public SecurityAreaDetails()
        {
            InitializeComponent();
        }
    }
}
