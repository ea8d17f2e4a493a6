/*
 * Declares conversion of an optional component configuration state into localized information
 * text.
 */
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface IConfigurationInformationService
    {
        string GetLocalizedInformation(ComponentStates? currentConfigurationState);
    }
}
