/*
 * Backs the sidebar for a channel reference. The base class handles naming, and this class adds
 * parameter view models sorted by model index plus a list of channels the reference may point to.
 * The channel list is built lazily from the channels the service reports as possible for the
 * model's ReferenceUrn. The constructor forces that list whenever the model already has an
 * associated channel, because it resolves the association into SelectedChannel.
 * ChangeChannelCommand writes a new reference through the service only when the selection differs
 * from the current association.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device.ViewModel;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Core.Contracts.ViewModel;
using Selsatia.Sollemex.Core.Ui.ViewModel;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Mvvm;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;

namespace Selsatia.Sollemex.Core.Ui.Components
{
    /// <summary>
    ///     Implementation of an <see cref="IGenericSidebarViewModel" />.
    ///     This ViewModel linked with certain GUI implementations like
    ///     the <see cref="ChannelRefSidebarView" />.
    ///     This allows the user to:
    ///     <list type="bullet">
    ///         <item>
    ///             <description>Set a name for a component instance</description>
    ///         </item>
    ///         <item>
    ///             <description>Set values for all parameters specified regarding the Model</description>
    ///         </item>
    ///     </list>
    /// </summary>
    /// <seealso cref="IChannelRefSidebarViewModel" />
    public class ChannelRefSidebarViewModel : GenericSidebarViewModel<IChannelRefModel>, IChannelRefSidebarViewModel
    {
        /// <summary>
        /// Used both to list candidate channels and to read and write the reference's association
        /// with a channel.
        /// </summary>
        private readonly IChannelRefService channelRefService;
        private readonly IViewModelCollectionFactory<IChannelModel, IChannelViewModel> channelViewModelCollectionFactory;
        /// <summary>
        /// Assigned in Initialize and null before that, so Channels can only be read once the
        /// constructor has called Initialize.
        /// </summary>
        private Lazy<IObservableCollection<IChannelViewModel>> channels;

        public ChannelRefSidebarViewModel(
            IChannelRefModel model,
            IPropertyValidator nameValidator,
            IRepositoryFactory repositoryFactory,
            ILocalizationService localizationService,
            IVisualizationElementsCollection visualizationElementsCollection,
            ISetCategoryAndTypeService setCategoryAndTypeService,
            ICombinedParameterViewModelFactory parameterViewModelFactory,
            IChannelRefService channelRefService,
            IViewModelCollectionFactory<IChannelModel, IChannelViewModel> channelViewModelCollectionFactory,
            Func<ErrorsContainer<string>, IEntityModel, string, Action<IRepository>, IGenericRenameEntityHandler> genericRenameEntityHandlerCreator)
            : base(model,
                   nameValidator,
                   repositoryFactory,
                   localizationService,
                   visualizationElementsCollection,
                   setCategoryAndTypeService,
                   genericRenameEntityHandlerCreator)
        {
            this.channelRefService = channelRefService;
            this.channelViewModelCollectionFactory = channelViewModelCollectionFactory;
            // The localized model is handed over as a Lazy, so the localization lookup in
            // GetLocalizedModel runs only when the factory reads its Value.
            ParameterViewModels = parameterViewModelFactory.Create(model, GetLocalizedModel());
            // The factory may return null; in that case no sort is attached and
            // ParameterViewModels stays null.
            if (ParameterViewModels != null)
            {
                // Parameters are shown ordered by the index of their model, ascending;
                // the path is built with nameof so renames stay in step.
                CollectionViewSource.GetDefaultView(ParameterViewModels)
                                    .SortDescriptions.Add(new SortDescription(nameof(IParameterViewModel.Model) + "." + nameof(IParameterModel.Index),
                                                                              ListSortDirection.Ascending));
            }

            // The can-execute predicate always returns true, so the command is never disabled;
            // ChangeChannel itself decides whether anything is written.
            ChangeChannelCommand = new RelayCommand(_ => { ChangeChannel(); }, _ => { return true; }, false);
            Initialize();
        }

        public System.Collections.Generic.IEnumerable<IParameterViewModel> ParameterViewModels { get; }

        /// <summary>
        /// Gets a observable list of all possible channels to which this channelRef could be referenced.
        /// </summary>
        public IObservableCollection<IChannelViewModel> Channels => this.channels.Value;

        public System.Windows.Input.ICommand ChangeChannelCommand { get; }

        public IChannelViewModel SelectedChannel { get; set; }

        protected override void AdditionalChangeNameAction(IRepository repository)
        {
            //Nothing to do here, since ChannelRef does not have any references to a special IVisualizationElementsModels
        }

        private Lazy<IPackageParameterHostBaseModel> GetLocalizedModel()
        {
            return new Lazy<IPackageParameterHostBaseModel>(() => { return LocalizationService.GetPackageHostParameterModel(Model); });
        }

        private void Initialize()
        {
            // The collection is built once, on the first read of Value, and every later read of
            // Channels returns that same instance.
            this.channels = new Lazy<IObservableCollection<IChannelViewModel>>(() => { return this.channelViewModelCollectionFactory.Create(this.channelRefService.GetPossibleChannels(Model.ReferenceUrn)); });
            // This has to run after the Lazy above is assigned, because resolving the association
            // reads channels.Value.
            SelectedChannel = GetCurrentAssociatedChannelViewModel();
        }

        private IChannelViewModel GetCurrentAssociatedChannelViewModel()
        {
            var associatedChannel = this.channelRefService.GetAssociatedChannel(Model);
            // Matches by Id inside the single Channels collection, so the result is one of its
            // items. It returns null when there is no association or no item with that Id, and
            // SingleOrDefault throws if two items share the Id.
            return associatedChannel == null ? null : this.channels.Value.SingleOrDefault(c => c.Id.Equals(associatedChannel.Id));
        }

        private void ChangeChannel()
        {
            var currentChannel = GetCurrentAssociatedChannelViewModel();
            // Reference comparison works because the current association is an item of the same
            // Channels instance that a selection from that list comes from. For example,
            // re-selecting the already associated channel writes nothing.
            if (!ReferenceEquals(SelectedChannel, currentChannel))
            {
                // The service receives the underlying channel model, not the view model.
                this.channelRefService.CreateReference(Model, SelectedChannel.Model);
            }
        }
    }
}
