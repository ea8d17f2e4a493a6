/*
 * Builds the grouping view models shown for a physical device, with at most one per channel kind
 * the device actually has. Create opens a channel service from the injected service factory and
 * queries five channel kinds in a fixed order: timer, switch time, function timer, switch time set
 * and scene set. It passes each result to a helper that yields either nothing or one grouping view
 * model, resolved through the generic factory with Autofac typed parameters. The items keep the
 * order of these calls.
 */
using System.Collections.Generic;
using System.Linq;
using Autofac;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.ViewModels
{
    /// <summary>
    /// Factory for grouping item viewmodels
    /// </summary>
    public class GroupingItemViewModelFactory : IGroupingItemViewModelFactory
    {
        /// <summary>
        /// Factory for the channel service; Create makes a new service on each call and disposes it
        /// afterwards.
        /// </summary>
        private readonly IFunctionalChannelServiceFactory functionalChannelService;
        /// <summary>
        /// Resolves grouping view models, supplying the channel collection and device as
        /// constructor arguments matched by type.
        /// </summary>
        private readonly IGenericFactory viewModelFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="GroupingItemViewModelFactory"/> class.
        /// </summary>
        /// <param name="channelService">The channel service.</param>
        /// <param name="viewModelFactory">The view model factory.</param>
        public GroupingItemViewModelFactory(IFunctionalChannelServiceFactory channelService,
            IGenericFactory viewModelFactory)
        {
            this.viewModelFactory = viewModelFactory;
            functionalChannelService = channelService;
        }

        /// <summary>
        /// Creates the specified device model.
        /// </summary>
        /// <param name="deviceModel">The device model.</param>
        public IObservableCollection<IFunctionalItemViewModel> Create(IPhysicalDeviceModel deviceModel)
        {
            // Each Add below receives a helper's sequence of zero or one view model.
            SelsatiaObservableCollection<IFunctionalItemViewModel> items = new SelsatiaObservableCollection<IFunctionalItemViewModel>();

            // The service lives only for the five queries and is disposed before items is
            // returned.
            using (IFunctionalChannelService service = functionalChannelService.Create())
            {
                // The order of these calls fixes the order of items: a device with only timer and
                // scene set channels gets [GroupingTimerViewModel, GroupingSceneSetViewModel].
                items.Add(CreateGroupingTimerViewModels(deviceModel, service.GetChannels<ITimerModel>(deviceModel)));
                items.Add(CreateGroupingSwitchTimeViewModels(deviceModel, service.GetChannels<ISwitchTimeModel>(deviceModel)));
                items.Add(CreateGroupingFunctionTimerViewModels(deviceModel, service.GetChannels<IFunctionTimerModel>(deviceModel)));
                items.Add(CreateGroupingSwitchTimeSetViewModels(deviceModel, service.GetChannels<ISwitchTimeSetModel>(deviceModel)));
                items.Add(CreateGroupingSceneSetViewModels(deviceModel, service.GetChannels<ISceneSetModel>(deviceModel)));
            }
            return items;
        }

        /// <summary>
        /// An iterator, so its body runs only when enumerated. It yields one view model holding the
        /// whole scene set collection, or nothing if the collection is empty.
        /// </summary>
        private IEnumerable<IFunctionalItemViewModel> CreateGroupingSceneSetViewModels(IPhysicalDeviceModel deviceModel, IObservableCollection<ISceneSetModel> sceneSetChannels)
        {
            // A null collection makes Any throw here; among the helpers, only the function timer
            // one checks for null.
            if (sceneSetChannels.Any())
                yield return viewModelFactory.Create<GroupingSceneSetViewModel>(
                    new TypedParameter(typeof(IObservableCollection<ISceneSetModel>), sceneSetChannels),
                    new TypedParameter(typeof(IPhysicalDeviceModel), deviceModel));
        }

        /// <summary>
        /// Yields a single switch-time-set view model for all such channels, or nothing when there
        /// are none.
        /// </summary>
        private IEnumerable<IFunctionalItemViewModel> CreateGroupingSwitchTimeSetViewModels(IPhysicalDeviceModel deviceModel, IObservableCollection<ISwitchTimeSetModel> switchTimeSetChannels)
        {
            if (switchTimeSetChannels.Any())
                yield return viewModelFactory.Create<GroupingSwitchTimeSetViewModel>(
                    new TypedParameter(typeof(IObservableCollection<ISwitchTimeSetModel>), switchTimeSetChannels),
                    new TypedParameter(typeof(IPhysicalDeviceModel), deviceModel));
        }

        private IEnumerable<IFunctionalItemViewModel> CreateGroupingFunctionTimerViewModels(IPhysicalDeviceModel deviceModel, IObservableCollection<IFunctionTimerModel> functionTimerChannels)
        {
            // The null-conditional check treats a null collection like an empty one, so nothing is
            // yielded.
            if (functionTimerChannels?.Any() == true)
                yield return viewModelFactory.Create<GroupingFunctionTimerViewModel>(
                    new TypedParameter(typeof(IObservableCollection<IFunctionTimerModel>), functionTimerChannels),
                    new TypedParameter(typeof(IPhysicalDeviceModel), deviceModel));
        }

        /// <summary>
        /// Yields one switch-time view model wrapping every switch time channel, or nothing if the
        /// collection is empty.
        /// </summary>
        private IEnumerable<IFunctionalItemViewModel> CreateGroupingSwitchTimeViewModels(IPhysicalDeviceModel deviceModel, IObservableCollection<ISwitchTimeModel> switchTimeChannels)
        {
            if (switchTimeChannels.Any())
                yield return viewModelFactory.Create<GroupingSwitchTimeViewModel>(
                    new TypedParameter(typeof(IObservableCollection<ISwitchTimeModel>), switchTimeChannels),
                    new TypedParameter(typeof(IPhysicalDeviceModel), deviceModel));
        }

        /// <summary>
        /// Yields one timer view model for the device's timer channels, or nothing when there are
        /// none.
        /// </summary>
        private IEnumerable<IFunctionalItemViewModel> CreateGroupingTimerViewModels(IPhysicalDeviceModel deviceModel, IObservableCollection<ITimerModel> timerChannels)
        {
            if (timerChannels.Any())
                yield return viewModelFactory.Create<GroupingTimerViewModel>(
                    new TypedParameter(typeof(IObservableCollection<ITimerModel>), timerChannels),
                    new TypedParameter(typeof(IPhysicalDeviceModel), deviceModel));
        }
    }
}
