/*
 * Flags alarm system input and output channels whose names are too long, and supplies the base
 * validator with the channels to check and the route to each one. Channels are gathered from the
 * default sub-device and from the IO module components under it, using a repository opened only
 * for that call. For each flagged channel, the navigation steps lead from the project start page
 * into the alarm system container and then to the IO configuration list. That list opens with the
 * channel selected under its parent component or device.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Properties;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Validator
{
    using Resources = Selsatia.Sollemex.Modules.AlarmSystem.Properties.Resources;
    public class InputOutputNameLengthValidator : AlarmSystemLengthValidatorBase<IChannelModel>
    {

        /// <summary>
        /// Creates a short-lived repository each time channels or their parents must be looked up;
        /// no repository is kept open between calls.
        /// </summary>
        private readonly IRepositoryFactory repositoryFactory;
        /// <summary>
        /// Builds the requests that open the alarm system container and the IO configuration list
        /// view.
        /// </summary>
        private readonly INavigationRequestCreator navigationRequestCreator;

        public InputOutputNameLengthValidator(
            INavigationService navigationService,
            IDevicesCollectionProvider deviceCollectionProvider,
            IRepositoryFactory repositoryFactory,
            INavigationRequestCreator navigationRequestCreator)
            : base(navigationService, deviceCollectionProvider)
        {
            this.repositoryFactory = repositoryFactory;
            this.navigationRequestCreator = navigationRequestCreator;
        }

        protected override string GetProperty(IChannelModel serviceObject)
        {
            // The entity name is the value whose encoded length is checked.
            return serviceObject.EntityName;
        }

        /// <summary>
        /// Because this is an iterator, the repository below is opened only when the caller
        /// enumerates past the first two steps. It is disposed when enumeration finishes or the
        /// enumerator is disposed.
        /// </summary>
        protected override IEnumerable<INavigationRequest> GetNavigationSteps(IChannelModel serviceObject)
        {
            yield return NavigationService.CreateNavigationRequestToProjectStartPage();
            yield return navigationRequestCreator.CreateNavigationRequest("AlarmSystemContainer", "MiddleRegion", null, new Dictionary<string, string> { { "context", NavigationContextTags.Alarm } });
            using (var repository = repositoryFactory.CreateRepository())
            {
                // The parent alarm component is preferred as the item to select, so a channel
                // inside an IO module is shown under that module rather than under the device.
                var alarmComponent = repository.GetParent<IAlarmComponentModel>(serviceObject);
                if (alarmComponent != null)
                {
                    yield return navigationRequestCreator.CreateNavigationRequest("IoConfigListView", "MiddleRegion", null, new Dictionary<string, string> { { "UriItemToSelect", alarmComponent.Id.UriString }, { "UriOfSubItemToSelect", serviceObject.Id.UriString } }, false, "ProjectCheck");
                }
                else
                {
                    var device = repository.GetParent<IPhysicalDeviceModel>(serviceObject);
                    if (device != null)
                    {
                        yield return navigationRequestCreator.CreateNavigationRequest("IoConfigListView", "MiddleRegion", null, new Dictionary<string, string> { { "UriItemToSelect", device.Id.UriString }, { "UriOfSubItemToSelect", serviceObject.Id.UriString } }, false, "ProjectCheck");
                    }
                    else
                    {
                        // With neither parent found, the list view still opens, but with no item
                        // preselected.
                        yield return navigationRequestCreator.CreateNavigationRequest("IoConfigListView", "MiddleRegion", null, new Dictionary<string, string>(), false, "ProjectCheck");
                    }
                }
            }
        }

        protected override string GetText()
        {
            return Resources.NameInputOutputTrancationValidationMessage;
        }

        protected override IEnumerable<IChannelModel> GetEntitiesForValidationInternal()
        {
            var subDevice = GetDefaultSubDevice();

            using (var repository = repositoryFactory.CreateRepository())
            {
                var outPuts = GetChannels<IOutputChannelModel>(subDevice, repository);
                var inPuts = GetChannels<IInputChannelModel>(subDevice, repository);
                // Results are copied into a list, outputs first and then inputs, before the
                // repository is disposed, so nothing is read from the repository after it closes.
                IList<IChannelModel> result = new List<IChannelModel>();
                outPuts.ForEach(output => result.Add(output));
                inPuts.ForEach(input => result.Add(input));
                return result;
            }

        }

        private IEnumerable<TChannel> GetChannels<TChannel>(ISubDeviceModel subDeviceModel, IRepository repository)
            where TChannel : class, IChannelModel
        {
            var result = repository.GetChildCollection<TChannel>(subDeviceModel, QualifiedName.Channels).ToList();
            // Only components whose type URN matches one of these two IO module types contribute
            // channels; other components under the sub-device are ignored. The query is deferred
            // and runs in the loop below, while the repository is still open.
            var wirelessGroups = repository.GetChildCollection<IAlarmComponentModel>(subDeviceModel, QualifiedName.Components).Where(component => component.TypeUrn.Equals("de.selsatia.schema.components.Alarm.Wireless.IOModule") || component.TypeUrn.Equals("de.selsatia.schema.components.Alarm.IOModule"));
            foreach (var component in wirelessGroups)
            {
                // Module channels are appended after the channels found directly under the
                // sub-device.
                repository.GetChildCollection<TChannel>(component, QualifiedName.Channels).ForEach(result.Add);
            }

            return result;
        }        
    }
}
