/*
 * Turns a component configuration state into user-facing text through the error localization
 * service. It asks for either the reason message or the recommended action for the state's value
 * under the given package id.
 */
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Commissioning.DualTec.Interfaces;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Core.Commissioning.DualTec.Services
{
    
    internal class DualTecConfigurationInformationService : IDuaTecConfigurationInformationService
    {
        private readonly IErrorLocalizationService localizationService;

        public DualTecConfigurationInformationService(IErrorLocalizationService localizationService)
        {
            this.localizationService = localizationService;
        }

        public async Task<string> GetLocalizedError(IComponentConfigurationState configurationState, string packageId)
        {
            // A null state, a null StateEnum or ActionCompleted yields an empty string, so no
            // lookup happens for completed or unknown states.
            if (configurationState?.StateEnum == null || ComponentResultStates.ActionCompleted.Equals(configurationState.StateEnum))
                return string.Empty;
            var localizationResult = await localizationService
                .GetLocalizedMessageOrDefaultAsync(
                    packageId,
                    SelsatiaDeviceErrorType.Reason,
                    configurationState.State,
                    true)
                .ConfigureAwait(false);

            // When the lookup fails, the error falls back to the fixed text "Unknown error". The
            // recommended action below falls back to an empty string instead.
            return localizationResult.LocalizationSucceeded ? localizationResult.LocalizedText : "Unknown error";
        }

        public async Task<string> GetLocalizedRecommendedAction(IComponentConfigurationState currentIjSonConfigurationState, string packageId)
        {
            if (currentIjSonConfigurationState?.StateEnum == null || ComponentResultStates.ActionCompleted.Equals(currentIjSonConfigurationState.StateEnum))
                return string.Empty;

            // Uses the same error type and the same flag as the error lookup, but asks for the
            // action text instead of the message.
            var localizationResult = await localizationService.GetLocalizedActionOrDefaultAsync(packageId, SelsatiaDeviceErrorType.Reason, currentIjSonConfigurationState.State, true).ConfigureAwait(false);
            var localizedAction = string.Empty;
            return localizationResult.LocalizationSucceeded ? string.Format(localizationResult.LocalizedText) : localizedAction;
        }
    }
}
