/*
 * Installer remote access setup dialog exposing only a call to show it.
 */
namespace Selsatia.Sollemex.Core.Ui.User
{
    public interface ISetupInstallerRemoteAccessDialogViewModel
    {
        void ShowDialog();
    }
}
