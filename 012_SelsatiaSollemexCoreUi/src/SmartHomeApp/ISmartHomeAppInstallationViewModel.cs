/*
 * Installation view model exposing only a call to show its dialog.
 */
namespace Selsatia.Sollemex.Core.Ui.SmartHomeApp
{
    public interface ISmartHomeAppInstallationViewModel
    {
        void ShowDialog();
    }
}
