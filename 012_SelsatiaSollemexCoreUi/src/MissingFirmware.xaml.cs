using System.Windows.Controls;

namespace Selsatia.Sollemex.Core.Ui
{
    /// <summary>
    /// Interaktionslogik für MissingFirmware.xaml
    /// </summary>
    public partial class MissingFirmware : UserControl
    {
        // When a user control is added to another view, the binding context of the embedding control is applied
        // as binding context for this control . Therefore, it is necessary to set the DataContext of such
        // a from a thirdparty code embedded control to itself to make it able to shows its own content. 
        // Further information: http://www.codeproject.com/Tips/229153/User-Controls-and-the-DataContext-Property
        public MissingFirmware()
        {
            // Set before InitializeComponent so the Text binding resolves against this control,
            // not an inherited context from the embedding view.
            DataContext = this;
            InitializeComponent();            
        }

        #region Properties

        /// <summary>
        /// Plain auto-property without change notification, so it must be assigned before the
        /// binding reads it; later changes are not shown.
        /// </summary>
        public string Text { get; set; }

        public string Link { get; set; }

        #endregion
    }
}
