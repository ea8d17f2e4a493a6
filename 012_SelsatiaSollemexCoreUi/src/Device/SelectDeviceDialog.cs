using Selsatia.Sollemex.CustomControls;

namespace Selsatia.Sollemex.Core.Ui.Device
{
    /// <summary>
    /// The modal dialog that lets the user pick one of the discovered devices (ISelectDeviceDialogViewModel). The dialog service resolves it by this name and sets the view
    /// model as its DataContext. Its designed layout is not part of this source: the window ships
    /// in its plainest form.
    /// </summary>
    public class SelectDeviceDialog : SelsatiaWindow
    {
    }
}
