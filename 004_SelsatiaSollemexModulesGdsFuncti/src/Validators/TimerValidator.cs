/*
 * Validates a timer channel, which holds a single TimerConfiguration rather than a collection, and
 * adds one warning when an enabled timer has none. The base class receives the Timer navigation
 * tag, the container view name and the timer tile name, the same values the switch-time validators
 * pass.
 */
using System.Globalization;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces;
using Selsatia.Sollemex.Resources;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Validators
{
    /// <summary>
    /// Provides validations for an <see cref="ITimerModel"/>.
    /// </summary>
    public class TimerValidator : GdsFunctionalChannelValidatorBase<ITimerModel>
    {
        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TimerValidator"/> class.
        /// </summary>
        /// <param name="serviceFactory">The initialized <see cref="IFunctionalChannelServiceFactory"/>.</param>
        /// <param name="requestCreator"><see cref="INavigationRequestCreator"/>.</param>
        /// <param name="projectProvider">The <see cref="ICurrentProjectProvider"/>.</param>
        /// <param name="devicesProvider">The <see cref="IDevicesCollectionProvider"/>.</param>
        public TimerValidator(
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
        protected override void ValidateChannel(ITimerModel channel)
        {
            // Both conditions must hold: a disabled timer, or one with any configuration set,
            // yields no finding, and the configuration object itself is not inspected further.
            if (channel.Enabled && channel.TimerConfiguration == null)
            {
                // The warning is keyed by the entity name and Id.Id, and its resource text is
                // formatted in the current UI culture with the entity name.
                this.AddWarning(
                    channel.EntityName,
                    channel.Id.Id,
                    string.Format(
                        CultureInfo.CurrentUICulture,
                        Selsatia.Sollemex.Resources.Resources.ValidationTimerNoConfiguration,
                        channel.EntityName));
            }
        }
        #endregion overrides
    }
}
