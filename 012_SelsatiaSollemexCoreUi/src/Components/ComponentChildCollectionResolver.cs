/*
 * Builds the observable child view-model list shown under a component: its contained
 * subcomponents, plus visible channels and channel references when a feature toggle is on.
 * GetChildren seeds each source into one collection and attaches a collection observer from the
 * generic factory for every source. Property observers keep two instance-level lists in step with
 * each channel's Visible flag. Those lists are shared across calls, so each GetChildren call
 * clears and refills them for the component it was given.
 */
namespace Selsatia.Sollemex.Core.Ui.Components
{
    using System;
    using System.Collections.Specialized;
    using System.Linq;
    using Autofac;
    using Autofac.Core;
    using Contracts;
    using Interfaces.Channels;
    using Interfaces.Components;
    using Universal;
    using Universal.Collections;
    using Universal.Extensions;
    using Universal.FeatureToggles;
    using Universal.Helper;
    using Universal.Interfaces;
    using Universal.Interfaces.Helper;
    using ConfigurationServiceClient.Contracts;
    using Contracts.Components;
    using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;

    public class ComponentChildCollectionResolver : IComponentChildCollectionResolver, IWeakEventListenerHost
    {
        private readonly IViewModelCreator<ISubComponentModel, ISubComponentTileViewModel> subComponentTileViewModelCreator;
        private readonly IViewModelCreator<IChannelModel, IChannelTileViewModel> channelTileViewModelCreator;
        private readonly IViewModelCreator<IChannelRefModel, IChannelRefTileViewModel> channelRefTileViewModelCreator;
        private readonly IComponentService componentService;
        private readonly IGenericFactory genericFactory;
        private readonly IChannelRefService channelRefService;

        /// <summary>
        /// Visible channel references of the component last passed to GetChildren; this is the
        /// source observed into the children list.
        /// </summary>
        private readonly SelsatiaObservableCollection<IChannelSimpleModel> visibleChannelRefModels =
            new SelsatiaObservableCollection<IChannelSimpleModel>();

        /// <summary>
        /// Visible channels of the component last passed to GetChildren, kept in step by
        /// VisibilityChanged.
        /// </summary>
        private readonly SelsatiaObservableCollection<IChannelSimpleModel> visibleChannelModels =
            new SelsatiaObservableCollection<IChannelSimpleModel>();

        public ComponentChildCollectionResolver(
            IViewModelCreator<ISubComponentModel, ISubComponentTileViewModel> subComponentTileViewModelCreator,
            IViewModelCreator<IChannelModel, IChannelTileViewModel> channelTileViewModelCreator,
            IViewModelCreator<IChannelRefModel, IChannelRefTileViewModel> channelRefTileViewModelCreator,
            IComponentService componentService, IGenericFactory genericFactory,
            IChannelRefService channelRefService)
        {
            // Property observers register with this resolver as their host, so this collection
            // holds them.
            this.WeakEventListenerCollection = new WeakEventListenerCollection();
            this.genericFactory = genericFactory;
            this.channelRefService = channelRefService;
            this.subComponentTileViewModelCreator = subComponentTileViewModelCreator;
            this.channelTileViewModelCreator = channelTileViewModelCreator;
            this.channelRefTileViewModelCreator = channelRefTileViewModelCreator;
            this.componentService = componentService;
        }

        public WeakEventListenerCollection WeakEventListenerCollection { get; }

        public IObservableCollection<IViewModel> GetChildren(IComponentModelBase componentModelBase)
        {
            var children = new Contracts.ViewModelCollection<IServiceObject, IViewModel>();

            // Only a full component model has subcomponents; for other component bases the list
            // holds only channels, or stays empty when the toggle is off.
            if (componentModelBase is IComponentModel component)
            {
                // The static filtered collection keeps only subcomponents that the component
                // service reports as contained.
                var subComponents = FilteredCollectionFactory.CreateStatic<ISubComponentModel>(
                    componentService.GetSubComponents(component),
                    subComponent => componentService.IsContainedComponent(subComponent));

                Observe(subComponents, children, subComponentTileViewModelCreator);
            }

            // With the toggle off, channels are neither listed nor observed, and the shared
            // visibility lists keep their previous contents.
            if (FeatureToggle.Instance["ShowChannelsAndChannelRefsInBuildingStructure"])
            {
                InitializeVisibleChannels(componentModelBase);
                InitializeVisibleChannelRefs(componentModelBase);

                this.Observe(visibleChannelModels, children, channelTileViewModelCreator, cr => cr.Visible);
                this.Observe(visibleChannelRefModels, children,
                    channelRefTileViewModelCreator, cr => cr.Visible);
            }

            return children;
        }

        private void InitializeVisibleChannels(IComponentModelBase componentModelBase)
        {
            // Clearing first drops channels of a previously resolved component, which would
            // otherwise stay listed.
            this.visibleChannelModels.Clear();
            foreach (IChannelModel channelModel in this.componentService.GetChannels(componentModelBase))
            {
                if (channelModel.Visible)
                {
                    this.visibleChannelModels.Add(channelModel);
                }

                // Every channel gets an observer, hidden or not, so a channel that turns visible
                // later is added through VisibilityChanged.
                PropertyObserverFactory.CreateStatic(channelModel, () => channelModel.Visible,
                    (IChannelModel model) => { this.VisibilityChanged(this.visibleChannelModels, model); }).Register(this);
            }
        }

        private void InitializeVisibleChannelRefs(IComponentModelBase componentModelBase)
        {
            this.visibleChannelRefModels.Clear();
            foreach (IChannelRefModel channelRefModel in this.channelRefService.GetChannelRefs(componentModelBase))
            {
                if (channelRefModel.Visible)
                {
                    this.visibleChannelRefModels.Add(channelRefModel);
                }

                // Mirrors the channel case: channel references are observed whatever their current
                // visibility.
                PropertyObserverFactory.CreateStatic(channelRefModel, () => channelRefModel.Visible,
                    (IChannelRefModel model) => { this.VisibilityChanged(this.visibleChannelRefModels, model); }).Register(this);
            }
        }

        private void VisibilityChanged(SelsatiaObservableCollection<IChannelSimpleModel> channels,
            IChannelSimpleModel simpleChannel)
        {
            // The Contains checks make repeated notifications harmless: a channel reported visible
            // twice appears once, and hiding an absent one does nothing.
            if (simpleChannel.Visible && !channels.Contains(simpleChannel))
            {
                channels.Add(simpleChannel);
            }

            if (!simpleChannel.Visible && channels.Contains(simpleChannel))
            {
                channels.Remove(simpleChannel);
            }
        }

        private void Observe<T>(IObservableCollection models, ISynchronizedCollection<IViewModel> viewModels,
            IViewModelCreator<T, IViewModel> creator, Predicate<T> visibility = null)
            where T : class, IServiceObject
        {
            // A null source gets no observer and adds no entries.
            if (models != null)
            {
                // Autofac binds each TypedParameter to the constructor parameter of exactly that
                // declared type, so the source, target and creator reach the right slots.
                var observer = genericFactory.Create<ICollectionObserver<T, IViewModel>>(
                    new TypedParameter(typeof(INotifyCollectionChanged), models),
                    new TypedParameter(typeof(System.Collections.Generic.ICollection<IViewModel>), viewModels),
                    new TypedParameter(typeof(IViewModelCreator<T, IViewModel>), creator));

                viewModels.SetObserver(observer);

                // Seeds view models for items already present. OfType skips items that are not T,
                // and the optional predicate filters further; two visible channels yield two
                // channel tiles.
                models.OfType<T>().Where(m => visibility == null || visibility(m)).Foreach(m => viewModels.Add(creator.Create(m)));
            }

        }
    }
}
