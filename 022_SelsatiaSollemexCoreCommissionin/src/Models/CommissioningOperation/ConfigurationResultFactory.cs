/*
 * Turns a component's configuration state into an IResult for commissioning. It first asks the
 * error localization service for package-specific text for the state code. If that lookup gives no
 * successful text, it falls back to the built-in GDS component state resources in the nested
 * static class. Both public overloads follow the same path and differ only in input type and in
 * how the fallback builds the error detail. The status level always comes from ResultLevelFactory
 * applied to the state enum, whichever text source wins.
 */
namespace Selsatia.Sollemex.Core.Commissioning.Models.CommissioningOperation
{
    using System.Threading.Tasks;
    using Selsatia.Sollemex.Core.Commissioning.Models.GdsResponseHandling;
    using Selsatia.Sollemex.Core.Contracts.Commissioning;
    using Selsatia.Sollemex.Core.Contracts.Components;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.Package;
    using Selsatia.Sollemex.Core.Commissioning.Interfaces;
    using IResult = Selsatia.Sollemex.Core.Contracts.Commissioning.IResult;

    internal class ConfigurationResultFactory : ConfigurationResultFactory.IConfigurationResultFactory
    {
        /// <summary>
        /// Fallback used only when the localization service returns null or reports no success; its
        /// text comes from GdsComponentStateLocalizer, looked up by the raw state code.
        /// </summary>
        private static class SollemexResourcesConfigurationResultFactory
        {
            /// <summary>
            /// The error detail is the component's Urn, then ": ", then the resource text, so the
            /// message says which component the state belongs to.
            /// </summary>
            public static IResult From(IConfigurationResult componentState)
            {
                var componentResult = GdsComponentStateLocalizer.FromErrorCode(componentState.State);
                var resultLevel = ResultLevelFactory.Create(componentState.StateEnum);
                return new Result
                {
                    Status = resultLevel,
                    ErrorDetail = componentState.Urn + ": " + componentResult
                };
            }

            /// <summary>
            /// A LoadSOK state gets an empty error detail, so only states other than LoadSOK carry
            /// a message; the status level is still derived from the enum for every state.
            /// </summary>
            public static IResult From(IComponentConfigurationState changedConfiguration)
            {
                var componentResult = changedConfiguration.StateEnum == ComponentResultStates.LoadSOK
                    ? string.Empty
                    : GdsComponentStateLocalizer.FromErrorCode(changedConfiguration.State);
                var resultLevel = ResultLevelFactory.Create(changedConfiguration?.StateEnum);
                return new Result
                {
                    Status = resultLevel,
                    ErrorDetail = componentResult
                };
            }
        }

        private readonly IErrorLocalizationService errorLocalizationService;

        public ConfigurationResultFactory(IErrorLocalizationService errorLocalizationService)
        {
            this.errorLocalizationService = errorLocalizationService;
        }

        /// <summary>
        /// Package-specific text wins over the built-in resources; the lookup is keyed by package
        /// id, the Configuration error type and the raw state code.
        /// </summary>
        public async Task<IResult> From(IComponentConfigurationState changedConfiguration, string packageId)
        {
            var errorLocalizationResult = await this.errorLocalizationService
                .GetLocalizedMessageOrDefaultAsync(packageId, SelsatiaDeviceErrorType.Configuration, changedConfiguration.State, false)
                .ConfigureAwait(false);

            // A null lookup result and a result with LocalizationSucceeded false both go to the
            // resource fallback below.
            if (errorLocalizationResult != null && errorLocalizationResult.LocalizationSucceeded)
            {
                var resultLevel = ResultLevelFactory.Create(changedConfiguration?.StateEnum);
                return new Result
                {
                    Status = resultLevel,
                    ErrorDetail = errorLocalizationResult.LocalizedText
                };
            }

            return SollemexResourcesConfigurationResultFactory.From(changedConfiguration);
        }

        /// <summary>
        /// Same flow as the other overload, but when the fallback is used its detail is prefixed
        /// with the component Urn; localized text from the service is used without the Urn.
        /// </summary>
        public async Task<IResult> From(IConfigurationResult gdsComponentState, string packageId)
        {
            var errorLocalizationResult = await this.errorLocalizationService
                .GetLocalizedMessageOrDefaultAsync(
                    packageId,
                    SelsatiaDeviceErrorType.Configuration,
                    gdsComponentState.State,
                    false)
                .ConfigureAwait(false);

            if (errorLocalizationResult != null && errorLocalizationResult.LocalizationSucceeded)
            {
                var resultLevel = ResultLevelFactory.Create(gdsComponentState?.StateEnum);
                return new Result
                {
                    Status = resultLevel,
                    ErrorDetail = errorLocalizationResult.LocalizedText
                };
            }

            return SollemexResourcesConfigurationResultFactory.From(gdsComponentState);
        }

        /// <summary>
        /// Nested contract implemented by the enclosing class, exposing both overloads to callers.
        /// </summary>
        internal interface IConfigurationResultFactory
        {
            Task<IResult> From(IComponentConfigurationState changedConfiguration, string packageId);

            Task<IResult> From(IConfigurationResult gdsComponentState, string packageId);
        }
    }
}
