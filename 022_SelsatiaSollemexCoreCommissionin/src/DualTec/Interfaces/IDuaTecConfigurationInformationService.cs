/*
 * Declares two asynchronous lookups that turn a component configuration state and a package id
 * into localized text: one for the error, one for the recommended action.
 */
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Core.Commissioning.DualTec.Interfaces
{
    internal interface IDuaTecConfigurationInformationService
    {
        Task<string> GetLocalizedError(IComponentConfigurationState configurationState, string packageId);
        Task<string> GetLocalizedRecommendedAction(IComponentConfigurationState currentIjSonConfigurationState, string packageId);
    }
}
