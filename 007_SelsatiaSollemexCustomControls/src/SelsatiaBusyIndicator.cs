using Telerik.Windows.Controls;

namespace Selsatia.Sollemex.CustomControls
{
    /// <summary>Busy indicator based on RadBusyIndicator</summary>
    public class SelsatiaBusyIndicator : RadBusyIndicator
    {
    }
}
