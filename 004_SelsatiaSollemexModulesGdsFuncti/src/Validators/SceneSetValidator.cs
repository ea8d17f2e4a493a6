/*
 * Validates a scene-set channel only when it is enabled, raising warnings through AddWarning keyed
 * by the channel's entity name and Id.Id. It makes two independent checks: that the channel has
 * scene datapoints carrying at least one value or exit value, and that it has at least one scene
 * configuration. One channel can therefore yield up to two warnings, and a disabled channel yields
 * none.
 */
using System.Globalization;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;
using Selsatia.Sollemex.Resources;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Validators
{
    /// <summary>
    /// Provides validations for an <see cref="ISceneSetModel"/>.
    /// </summary>
    public class SceneSetValidator : GdsFunctionalChannelValidatorBase<ISceneSetModel>
    {
        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SceneSetValidator"/> class.
        /// </summary>
        /// <param name="serviceFactory">The initialized <see cref="IFunctionalChannelServiceFactory"/>.</param>
        /// <param name="requestCreator"><see cref="INavigationRequestCreator"/>.</param>
        /// <param name="projectProvider">The <see cref="ICurrentProjectProvider"/>.</param>
        /// <param name="devicesProvider">The <see cref="IDevicesCollectionProvider"/>.</param>
        public SceneSetValidator(
            IFunctionalChannelServiceFactory serviceFactory,
            INavigationRequestCreator requestCreator,
            ICurrentProjectProvider projectProvider,
            IDevicesCollectionProvider devicesProvider)
            : base(serviceFactory, requestCreator, projectProvider, devicesProvider, NavigationContextTags.Scenes, "FunctionalChannelContainerView", Properties.Resources.FunctionalChannelsSceneTileName)
        {
        }
        #endregion constructors

        #region overrides

        /// <inheritdoc />
        protected override void ValidateChannel(ISceneSetModel channel)
        {
            if (channel.Enabled)
            {
                // An empty datapoint list gets its own message; the else-if keeps the "no values"
                // warning from being added on top of it.
                if (!channel.SceneDataPoints.Any())
                {
                    // The resource text is formatted with the current UI culture and receives the
                    // entity name as its only argument.
                    this.AddWarning(
                        channel.EntityName,
                        channel.Id.Id,
                        string.Format(
                            CultureInfo.CurrentUICulture,
                            Selsatia.Sollemex.Resources.Resources.ValidationSceneSetNoSceneSetDataPoints,
                            channel.EntityName));
                }
                else if (!channel.SceneDataPoints.Any(sdp => sdp.SceneDataPointConfigurations.Any(cfg => cfg.Value != null || cfg.ExitValue != null)))
                {
                    // Warns when no datapoint has a usable configuration: a configuration counts
                    // if Value or ExitValue is non-null, so one datapoint with a single
                    // configuration holding only an ExitValue is enough to pass.
                    this.AddWarning(
                        channel.EntityName,
                        channel.Id.Id,
                        string.Format(
                            CultureInfo.CurrentUICulture,
                            Selsatia.Sollemex.Resources.Resources.ValidationSceneSetNoSceneSetDataPointsWithValue,
                            channel.EntityName));
                }

                // Runs regardless of the datapoint checks above; a null collection is treated the
                // same as an empty one.
                if (channel.SceneConfigurations == null ||
                    !channel.SceneConfigurations.Any())
                {
                    this.AddWarning(
                        channel.EntityName,
                        channel.Id.Id,
                        string.Format(
                            CultureInfo.CurrentUICulture,
                            Selsatia.Sollemex.Resources.Resources.ValidationSceneSetNoConfiguration,
                            channel.EntityName));
                }
            }
        }
        #endregion overrides
    }
}
