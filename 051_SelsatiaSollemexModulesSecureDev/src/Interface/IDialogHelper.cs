/*
 * Declares showing and closing the SDA configuration dialog.
 */
namespace Selsatia.Sollemex.Modules.SecureDeviceAccess.Interface
{
    public interface IDialogHelper
    {
        void ShowConfigurationDialog();

        void CloseConfigurationDialog();
    }
}
