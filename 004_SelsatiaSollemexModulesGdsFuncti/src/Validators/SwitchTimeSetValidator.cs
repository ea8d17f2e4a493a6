/*
 * Validates an enabled switch-time-set channel, which carries scene datapoints like a scene set
 * but is driven by timer configurations. Datapoint problems are reported as warnings, with an
 * empty list and a list whose configurations hold no Value or ExitValue treated as mutually
 * exclusive cases. A missing or empty TimerConfigurations collection is reported as an error
 * through AddError. Every message is formatted in the current UI culture with the entity name and
 * keyed by the entity name and Id.Id.
 */
using System.Globalization;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Extensions;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Validators
{
    /// <summary>
    /// Provides validations for an <see cref="ISwitchTimeSetModel"/>.
    /// </summary>
    public class SwitchTimeSetValidator : GdsFunctionalChannelValidatorBase<ISwitchTimeSetModel>
    {
        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SwitchTimeSetValidator"/> class.
        /// </summary>
        /// <param name="serviceFactory">The initialized <see cref="IFunctionalChannelServiceFactory"/>.</param>
        /// <param name="requestCreator"><see cref="INavigationRequestCreator"/>.</param>
        /// <param name="projectProvider">The <see cref="ICurrentProjectProvider"/>.</param>
        /// <param name="devicesProvider">The <see cref="IDevicesCollectionProvider"/>.</param>
        public SwitchTimeSetValidator(
            IFunctionalChannelServiceFactory serviceFactory,
            INavigationRequestCreator requestCreator,
            ICurrentProjectProvider projectProvider,
            IDevicesCollectionProvider devicesProvider)
            : base(serviceFactory, requestCreator, projectProvider, devicesProvider, NavigationContextTags.Timer, "FunctionalChannelContainerView", Properties.Resources.FunctionalChannelsTimerTileName)
        {
        }
        #endregion constructors

        #region overrides

        /// <inheritdoc />
        protected override void ValidateChannel(ISwitchTimeSetModel channel)
        {
            // A disabled channel produces no findings, even when it has no datapoints or timers.
            if (channel.Enabled)
            {
                if (!channel.SceneDataPoints.Any())
                {
                    this.AddWarning(
                        channel.EntityName,
                        channel.Id.Id,
                        string.Format(
                            CultureInfo.CurrentUICulture,
                            Selsatia.Sollemex.Resources.Resources.ValidationSwitchTimeSetNoSceneSetDataPoints,
                            channel.EntityName));
                }
                else if (!channel.SceneDataPoints.Where(sdp => sdp.SceneDataPointConfigurations.Any(ch => ch.Value != null || ch.ExitValue != null)).Any())
                {
                    // The Where(...).Any() test holds when some datapoint has a configuration with
                    // a non-null Value or ExitValue; e.g. two datapoints whose configurations all
                    // have both values null trigger this warning.
                    this.AddWarning(
                        channel.EntityName,
                        channel.Id.Id,
                        string.Format(
                            CultureInfo.CurrentUICulture,
                            Selsatia.Sollemex.Resources.Resources.ValidationSwitchTimeSetNoSceneSetDataPointsWithValue,
                            channel.EntityName));
                }

                // Checked regardless of the datapoint outcome, with null counting as empty. A
                // switch time set without timers is an error here, whereas the scene-set validator
                // only warns about its missing scene configurations.
                if (channel.TimerConfigurations == null ||
                    !channel.TimerConfigurations.Any())
                {
                    this.AddError(
                        channel.EntityName,
                        channel.Id.Id,
                        string.Format(
                            CultureInfo.CurrentUICulture,
                            Selsatia.Sollemex.Resources.Resources.ValidationSwitchTimeSetNoConfiguration,
                            channel.EntityName));
                }
            }
        }

        #endregion overrides
    }
}
