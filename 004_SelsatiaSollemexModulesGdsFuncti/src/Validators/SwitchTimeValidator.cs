/*
 * Validates an enabled single switch-time channel by checking only that it has timer
 * configurations, adding one warning keyed by entity name and Id.Id when the collection is null or
 * empty. Disabled channels are not checked at all.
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
    /// Provides validations for an <see cref="ISwitchTimeModel"/>.
    /// </summary>
    public class SwitchTimeValidator : GdsFunctionalChannelValidatorBase<ISwitchTimeModel>
    {
        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SwitchTimeValidator"/> class.
        /// </summary>
        /// <param name="serviceFactory">The initialized <see cref="IFunctionalChannelServiceFactory"/>.</param>
        /// <param name="requestCreator"><see cref="INavigationRequestCreator"/>.</param>
        /// <param name="projectProvider">The <see cref="ICurrentProjectProvider"/>.</param>
        /// <param name="devicesProvider">The <see cref="IDevicesCollectionProvider"/>.</param>
        public SwitchTimeValidator(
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
        protected override void ValidateChannel(ISwitchTimeModel channel)
        {
            // Enabled is tested first, so a disabled switch time with no timers is accepted
            // silently.
            if (channel.Enabled)
            {
                // Null and empty are handled alike; unlike the switch-time-set validator, which
                // reports the same gap as an error, this is only a warning.
                if (channel.TimerConfigurations == null ||
                    !channel.TimerConfigurations.Any())
                {
                    // The message resource receives the entity name and is formatted in the
                    // current UI culture.
                    this.AddWarning(
                        channel.EntityName,
                        channel.Id.Id,
                        string.Format(
                            CultureInfo.CurrentUICulture,
                            Selsatia.Sollemex.Resources.Resources.ValidationSwitchTimeNoConfiguration,
                            channel.EntityName));
                }
            }
        }

        #endregion overrides
    }
}
