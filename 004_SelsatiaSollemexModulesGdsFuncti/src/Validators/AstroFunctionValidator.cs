/*
 * Warns when the current project has no latitude or longitude but some physical device uses an
 * astronomical timer type. One functional channel service is created per run and shared by three
 * scans: timers, switch times and switch time sets. The scans are joined with ||, so a later scan
 * runs only if the earlier ones find nothing. The project's coordinates are read only after a scan
 * finds a match. The warning carries navigation requests that lead to the project master data
 * view.
 */
namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Validators
{
    using System.Collections.Generic;
    using System.Linq;
    using Contracts;
    using Contracts.Model;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.Navigation;
    using Selsatia.Sollemex.Core.Contracts.Validation;
    using Interfaces;
    using Properties;

    public class AstroFunctionValidator : ValidatorBase, IValidator
    {
        /// <summary>
        /// View name used for the second and third navigation requests.
        /// </summary>
        private const string ViewName = "ProjectMasterData";

        private readonly ICurrentProjectProvider currentProjectProvider;

        private readonly IDevicesCollectionProvider allDevicesCollectionProvider;

        private readonly IFunctionalChannelServiceFactory functionalChannelServiceFactory;

        private readonly INavigationRequestCreator navigationRequestCreator;

        public AstroFunctionValidator(
            ICurrentProjectProvider currentProjectProvider, 
            IDevicesCollectionProvider allDevicesCollectionProvider, 
            IFunctionalChannelServiceFactory functionalChannelServiceFactory, 
            INavigationRequestCreator navigationRequestCreator)
        {
            this.currentProjectProvider = currentProjectProvider;
            this.allDevicesCollectionProvider = allDevicesCollectionProvider;
            this.functionalChannelServiceFactory = functionalChannelServiceFactory;
            this.navigationRequestCreator = navigationRequestCreator;
        }

        protected override void ValidateInternal()
        {
            // The service is disposed when the block ends, so all three scans must finish inside
            // it.
            using (var service = this.functionalChannelServiceFactory.Create())
            {
                if (this.HasTimerWithAstroFunctionConfigured(service) || HasSwitchTimesWithAstroFunctionConfigured(service) || this.HasSwitchTimeSetsWithAstroFunctionConfigured(service))
                {
                    if (!this.HasGeographicalDataConfigured())
                    {
                        // No name is passed, and the level is lowered from the default Error to
                        // Warning.
                        this.SetValidationMessage(null, Resources.ValidationAreNotConfigured, ErrorLevel.Warning);
                    }
                }
            }
        }

        private bool HasGeographicalDataConfigured()
        {
            var project = this.currentProjectProvider.GetCurrentOpenedProject();
            // A missing project counts as unconfigured, as does a null or empty latitude or
            // longitude; a whitespace-only value passes.
            return project != null && !string.IsNullOrEmpty(project.Latitude) && !string.IsNullOrEmpty(project.Longitude);
        }

        private bool HasTimerWithAstroFunctionConfigured(IFunctionalChannelService functionalChannelService)
        {
            // Only enabled timers count, so a disabled timer set to Dusk does not trigger the
            // warning.
            return this.allDevicesCollectionProvider.GetAllPhysicalDevices().Any(physicalDeviceModel => functionalChannelService.GetChannels<ITimerModel>(physicalDeviceModel).Any(timerModel => timerModel.Enabled && this.HasAstroFunctionConfigured(timerModel.TimerConfiguration)));
        }

        private bool HasSwitchTimesWithAstroFunctionConfigured(IFunctionalChannelService functionalChannelService)
        {
            // Switch times have no enabled check; any one astro configuration among a switch
            // time's TimerConfigurations is enough.
            return this.allDevicesCollectionProvider.GetAllPhysicalDevices().Any(physicalDeviceModel => functionalChannelService.GetChannels<ISwitchTimeModel>(physicalDeviceModel).Any(switchTimeModel => switchTimeModel.TimerConfigurations.Any(this.HasAstroFunctionConfigured)));
        }

        private bool HasSwitchTimeSetsWithAstroFunctionConfigured(IFunctionalChannelService functionalChannelService)
        {
            // Same rule as switch times, applied to switch time sets.
            return this.allDevicesCollectionProvider.GetAllPhysicalDevices().Any(physicalDeviceModel => functionalChannelService.GetChannels<ISwitchTimeSetModel>(physicalDeviceModel).Any(switchTimeSetModel => switchTimeSetModel.TimerConfigurations.Any(this.HasAstroFunctionConfigured)));
        }

        private bool HasAstroFunctionConfigured(ITimerConfiguration timerConfiguration)
        {
            // A configuration with no type never counts as astro. Dawn, Dusk, DuskTillDawn
            // and DawnTillDusk all count.
            return timerConfiguration.Type != null && (timerConfiguration.Type.SelectedType == Core.Contracts.TimerTypeEnum.Dawn || timerConfiguration.Type.SelectedType == Core.Contracts.TimerTypeEnum.Dusk || timerConfiguration.Type.SelectedType == Core.Contracts.TimerTypeEnum.DuskTillDawn || timerConfiguration.Type.SelectedType == Core.Contracts.TimerTypeEnum.DawnTillDusk);
        }

        private void SetValidationMessage(string name, string text, ErrorLevel level = ErrorLevel.Error)
        {
            // The navigation sequence is passed lazily, so its requests are built only when the
            // message's consumer enumerates it.
            this.Add(new ValidationMessage(Resources.ValidationProjectSettingsTitle, name, level, text, this.CreateNavigationRequest()));
        }

        /// <summary>
        /// As an iterator, this reads the project id and creates requests on each enumeration, not
        /// when the message is constructed.
        /// </summary>
        private IEnumerable<INavigationRequest> CreateNavigationRequest()
        {
            IIdObject projectId = this.currentProjectProvider.GetCurrentProjectId();

            // The opened-project request comes first, then two requests for the master data view.
            yield return this.navigationRequestCreator.CreateNavigationRequest(ViewNames.OpenedProject, Universal.Infrastructure.RegionNames.MiddleRegion, projectId);
            yield return this.navigationRequestCreator.CreateNavigationRequest(ViewName, Universal.Infrastructure.RegionNames.MiddleRegion, projectId, null, true);
            // Repeats the previous view request, adding a SelectedTab query value and the
            // ProjectCheck navigation source.
            yield return this.navigationRequestCreator.CreateNavigationRequest(ViewName, Universal.Infrastructure.RegionNames.MiddleRegion, projectId, new Dictionary<string, string>() { ["SelectedTab"] = "1" }, navigationSource: "ProjectCheck");
        }
    }
}
