/*
 * Single call returning the smart home app path as a string.
 */
namespace Selsatia.Sollemex.Core.Ui.SmartHomeApp
{
    public interface ISmartHomeAppRegistryService
    {
        string GetSmartHomeAppPath();
    }
}
