/*
 * Updates progress for a device from its configuration state string.
 */
namespace Selsatia.Sollemex.Core.Commissioning.ViewModels.ProgressGroups
{
    internal interface IConfigurationProgressGroupHandler
    {
        void Update(string deviceId, string configurationState);
    }
}
