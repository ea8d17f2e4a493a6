/*
 * User control whose bindings read Text and Link from the control itself.
 */
using System.Windows.Controls;

namespace Sollemex.LegacyModule.Building.View
{
    /// <summary>
    /// Interaction logic for MissingFirmware.xaml
    /// </summary>
    public partial class MissingFirmware : UserControl
    {
        #region Constructors

        public MissingFirmware()
        {
            this.InitializeComponent();

            // Bindings in the XAML resolve against this control's own properties.
            this.DataContext = this;
        }

        /// <summary>
        /// Plain auto-property with no change notification, so assign it before the bindings read
        /// it.
        /// </summary>
        public string Text { get; set; }

        public string Link { get; set; }

        #endregion
    }
}
