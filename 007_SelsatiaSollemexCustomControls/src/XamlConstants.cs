using System;
using System.Windows.Media.Animation;

namespace Selsatia.Sollemex.CustomControls
{
    /// <summary> Constants used in XAML </summary>
    public class XamlConstants
    {
        /// <summary> Time a popup stays visible </summary>
        public static readonly KeyTime PopupTime = KeyTime.FromTimeSpan(TimeSpan.FromSeconds(4));
    }
}
