/*
 * Tries to start the smart home app; it returns nothing, so success is not reported.
 */
namespace Selsatia.Sollemex.Core.Ui.SmartHomeApp
{
    public interface ISmartHomeAppService
    {
        void TryStartApp();
    }
}
