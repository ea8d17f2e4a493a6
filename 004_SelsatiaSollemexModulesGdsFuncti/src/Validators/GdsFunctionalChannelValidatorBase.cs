/*
 * Base class for validators that check every functional channel of type T on all physical devices.
 * ValidateInternal opens one service, flattens each device's channels of T, and passes each
 * channel to the subclass's ValidateChannel while the service is still open. Subclasses report
 * through AddWarning or AddError. These build a message titled with sourceIdentifier that
 * navigates to the opened project and then to viewName. When an id is supplied, that navigation
 * also carries context and selectedId query parameters.
 */
namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Validators
{
    using System.Collections.Generic;
    using System.Linq;
    using Contracts;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.Navigation;
    using Selsatia.Sollemex.Core.Contracts.Validation;
    using Selsatia.Sollemex.Universal.Extensions;

    public abstract class GdsFunctionalChannelValidatorBase<T> : ValidatorBase, IValidator
        where T : class, IChannelModel
    {
        private readonly IFunctionalChannelServiceFactory serviceFactory;

        private readonly INavigationRequestCreator requestCreator;

        private readonly ICurrentProjectProvider projectProvider;

        private readonly IDevicesCollectionProvider devicesProvider;

        /// <summary>
        /// Sent as the "context" query value whenever a message names a specific id.
        /// </summary>
        private readonly string context;

        private readonly string viewName;

        /// <summary>
        /// Used as the title of every validation message this validator adds.
        /// </summary>
        private readonly string sourceIdentifier;

        protected GdsFunctionalChannelValidatorBase(
            IFunctionalChannelServiceFactory serviceFactory,
            INavigationRequestCreator requestCreator,
            ICurrentProjectProvider projectProvider,
            IDevicesCollectionProvider devicesProvider,
            string context,
            string viewName,
            string sourceIdentifier)
        {
            this.serviceFactory = serviceFactory;
            this.requestCreator = requestCreator;
            this.projectProvider = projectProvider;
            this.devicesProvider = devicesProvider;
            this.context = context;
            this.viewName = viewName;
            this.sourceIdentifier = sourceIdentifier;
        }

        protected override void ValidateInternal()
        {
            using (var service = this.serviceFactory.Create())
            {
                // The device list is materialized once, so the provider is queried a single time
                // per run.
                var allPhysicalDevices = this.devicesProvider.GetAllPhysicalDevices().ToList();
                // Channels are fetched per device while the loop runs, which is why
                // ValidateChannel is called inside the using block.
                foreach (var channelModel in allPhysicalDevices.SelectMany(i => service.GetChannels<T>(i)))
                {
                    this.ValidateChannel(channelModel);
                }
            }
        }

        /// <summary>
        /// Called once for each channel of type T; implementations report problems through
        /// AddWarning or AddError.
        /// </summary>
        protected abstract void ValidateChannel(T channel);

        protected void AddWarning(string name, string id, string text)
        {
            this.SetValidationMessage(name, id, text, ErrorLevel.Warning);
        }

        protected void AddError(string name, string id, string text)
        {
            this.SetValidationMessage(name, id, text);
        }

        private void SetValidationMessage(string name, string id, string text, ErrorLevel level = ErrorLevel.Error)
        {
            var title = this.sourceIdentifier;

            // An empty or null id falls back to name with plain navigation. Otherwise id takes
            // name's place: AddError("Lamp", "42", text) yields a message keyed "42" with
            // selectedId=42.
            var validationMessage = string.IsNullOrEmpty(id)
                ? new ValidationMessage(title, name, level, text, this.CreateNavigationRequest())
                : new ValidationMessage(
                    title,
                    id,
                    level,
                    text,
                    this.CreateNavigationRequest(new Dictionary<string, string> { { "context", this.context }, { "selectedId", id } }));
            this.Add(validationMessage);
        }

        private IEnumerable<INavigationRequest> CreateNavigationRequest(IDictionary<string, string> queryParameter = null)
        {
            // Unlike a lazy iterator, the list is built immediately, so the project id is read
            // when the message is created.
            var result = new List<INavigationRequest>();

            var projectId = this.projectProvider.GetCurrentProjectId();

            result.Add(this.requestCreator.CreateNavigationRequest(ViewNames.OpenedProject, Universal.Infrastructure.RegionNames.MiddleRegion, projectId));
            // The view request carries no project id, only the optional query parameters and the
            // ProjectCheck navigation source.
            result.Add(queryParameter == null ? this.requestCreator.CreateNavigationRequest(this.viewName, Universal.Infrastructure.RegionNames.MiddleRegion, null, null, navigationSource: "ProjectCheck") : this.requestCreator.CreateNavigationRequest(this.viewName, Universal.Infrastructure.RegionNames.MiddleRegion, null, queryParameter, navigationSource: "ProjectCheck"));

            return result;
        }
    }
}
