/*
 * WPF user control code-behind whose constructor only loads the layout declared in its XAML
 * markup.
 */
using System.Windows.Controls;
using System.Windows.Markup;


namespace Selsatia.Sollemex.Modules.AlarmSystem.View
{
    /// <summary>
    /// Interaktionslogik für RemoteAlarmRuleView.xaml
    /// </summary>
    public partial class RemoteAlarmRuleView : UserControl
    {
        public RemoteAlarmRuleView()
        {
            // Without this call the control's XAML-declared content is never created.
            this.InitializeComponent();
        }
    }
}
