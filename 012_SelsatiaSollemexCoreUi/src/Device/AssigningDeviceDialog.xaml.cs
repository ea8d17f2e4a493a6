using Selsatia.Sollemex.CustomControls;

namespace Selsatia.Sollemex.Core.Ui.Device
{
    /// <summary>
    /// The modal dialog that is shown while a device is being assigned (IAssigningDeviceDialogViewModel). The dialog service resolves it by this name and sets the view
    /// model as its DataContext. Its designed layout is not part of this source: the window ships
    /// in its plainest form, with the content SelsatiaWindow moves into its template.
    /// </summary>
    public partial class AssigningDeviceDialog : SelsatiaWindow
    {
        public AssigningDeviceDialog()
        {
            InitializeComponent();
        }
    }
}
