/*
 * Shows a channel reference model as a tile in the building structure views. It copies the model's
 * icon and name into bindable properties, offers commands to open the referenced content, show a
 * sidebar and rename, and supplies drag-and-drop transfer data. Property observers registered in
 * the constructor keep Icon, BigIcon, Name and SmartIndex in step with model changes. The smart
 * index wrapper and its observer are created only on first access. The explicit IStructureItem and
 * INotifyActionPerformed members forward to the base members of the same name.
 */
namespace Selsatia.Sollemex.Core.Ui.Channels
{
    using System;
    using System.Linq.Expressions;
    using System.Windows.Input;
    using ConfigurationServiceClient.Contracts;
    using Contracts;
    using Prism.Interactivity.InteractionRequest;
    using Universal;
    using Universal.Helper;
    using Universal.Interfaces;
    using Universal.Interfaces.DragDrop;
    using Universal.Mvvm;
    using Selsatia.Sollemex.Core.Contracts.Buildings;
    using Selsatia.Sollemex.Core.Contracts.Components;
    using Selsatia.Sollemex.Core.Contracts.DragDrop;
    using Selsatia.Sollemex.Core.Contracts.Icons;
    using Selsatia.Sollemex.Core.Contracts.Navigation;
    using Selsatia.Sollemex.Core.Contracts.ViewModel;
    using Ui.Interfaces.Channels;
    using Selsatia.Sollemex.Universal.Interfaces.Helper;
    using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

    public class ChannelRefTileViewModel : GenericRenamableStructureItemBase, IChannelRefTileViewModel
    {
        private readonly IChannelRefModel model;
        private readonly IActionMessage messageProvider;
        private readonly INavigationRequestPerformer navigationRequestPerformer;
        private readonly IVisualizationIconResolver visualizationIconResolver;
        private readonly IBuildingZoomViewLeafNavigator openLeafView;
        /// <summary>
        /// Lazy so that the SmartIndex wrapper and the observer of Model.SmartIndex are created
        /// only when SmartIndex is first read; a tile whose smart index is never bound registers no
        /// such observer.
        /// </summary>
        private readonly Lazy<SmartIndex> smartIndex;

        public ChannelRefTileViewModel(
            IChannelRefModel model,
            IActionMessage messageProvider,
            INavigationRequestPerformer navigationRequestPerformer,
            IVisualizationIconResolver visualizationIconResolver,
            IFocusSelectionBuffer selectionBuffer,
            Func<ErrorsContainer<string>, IEntityModel, string, Action<IRepository>, IGenericRenameEntityHandler>
                genericRenameEntityHandlerCreator,
            IBuildingZoomViewLeafNavigator openLeafView)
            : base(model, genericRenameEntityHandlerCreator)
        {
            this.DragDropMessage = string.Empty;
            this.IsDragSource = true;
            this.model = model;
            this.messageProvider = messageProvider;
            this.navigationRequestPerformer = navigationRequestPerformer;
            this.visualizationIconResolver = visualizationIconResolver;
            this.openLeafView = openLeafView;
            this.BigTileContextMenu = "ChannelRefMenu";
            this.BigTileMenu = "ChannelRefMenu";
            this.TinyTileContextMenu = "ChannelRefMenu";
            this.DeleteBuildingPartConfirmationRequest = null;
            // The command parameter is the sidebar region name; a parameter that is not a string
            // becomes null through the as cast and is passed on unchanged, and the command is
            // always executable.
            this.ShowDetailsCommand = new RelayCommand(regionName => this.ShowDetails(regionName as string), _ => true, false);
            // Whether the tile can be opened is decided by the navigator's CanShowLeafContent, not
            // by this view model.
            this.OpenCommand = new RelayCommand(_ => this.ShowLeafContent(), this.openLeafView.CanShowLeafContent, true);
            // CreateCommand can never execute and its action does nothing.
            this.CreateCommand = new RelayCommand(ignore => { }, param => false, false);
            // Renaming here only stores the model's id in the focus selection buffer; no name is
            // changed by this command itself.
            this.RenameCommand = new RelayCommand(_ => selectionBuffer.Id = this.Model.Id, canExecute => true, false);
            // Icons are resolved once up front; the observer below re-resolves them whenever the
            // model's IconId changes.
            this.AssignIcons();
            PropertyObserverFactory.CreateStatic(this.Model, () => this.Model.IconId, _ => this.AssignIcons())
                .Register(this);
            // Name is not stored in this class; the notification makes bindings re-read Name
            // whenever the model's EntityName changes.
            PropertyObserverFactory.CreateStatic(this.Model, () => this.Model.EntityName, ignore => this.RaisePropertyChanged(() => this.Name))
                .Register(this);
            this.smartIndex = new Lazy<SmartIndex>(
                () =>
                {
                    // Registered inside the factory, so this observer exists only once the Lazy
                    // value has been created.
                    PropertyObserverFactory.CreateStatic(this.Model, () => this.Model.SmartIndex, _ => this.RaisePropertyChanged(() => this.SmartIndex))
                        .Register(this);
                    // The wrapper reads and writes Model.SmartIndex through delegates and keeps no
                    // copy of its own.
                    return new SmartIndex(() => this.Model.SmartIndex, newValue => this.Model.SmartIndex = newValue);
                });
        }

        public ICommand CreateCommand { get; }

        /// <summary>
        /// Read from the message provider on every access, so it reflects that provider's current
        /// message.
        /// </summary>
        public string ActionMessage => this.messageProvider.Message;

        public bool ShowWarningIcon => false;

        public int ColorCode => 2;

        public System.Windows.Media.DrawingBrush WarningIcon => null;

        public string Icon
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        public string BigIcon
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        /// <summary>
        /// This id identifies the tile in the transfer object, the sidebar navigation and the leaf
        /// view.
        /// </summary>
        public IIdObject Id => this.model.Id;

        public IChannelRefModel Model => this.model;

        public ISmartIndex SmartIndex => this.smartIndex.Value;

        public InteractionRequest<Confirmation> DeleteBuildingPartConfirmationRequest
        {
            get => this.Get<InteractionRequest<Confirmation>>();
            private set => this.Set(value);
        }

        public object SelectedSecurityArea => null;

        public System.Windows.Visibility ShowSecurity => System.Windows.Visibility.Collapsed;
        public bool ChannelEnabled { get; }
        public string DragDropMessage { get; }

        /// <inheritdoc />
        public ITransferObject CreateTransferObject()
        {
            // The transfer object pairs the model id with the runtime type name, so a subclass
            // would report its own type name.
            return new SerializedServiceObject(this.Id, this.GetType().Name);
        }

        /// <inheritdoc />
        public T GetModel<T>()
            where T : class
        {
            // Returns null when the model is not a T, rather than throwing.
            return this.Model as T;
        }

        public void ShowLeafContent(bool withoutBreadCrumb = false)
        {
            // OpenCommand calls this with the default, so opening from the tile shows the
            // breadcrumb.
            this.openLeafView.Execute("ChannelRefNavigationView", this.Id, withoutBreadCrumb);
        }

        private void ShowDetails(string sideBarRegion)
        {
            // The target region comes from the ShowDetailsCommand parameter and may be null.
            this.navigationRequestPerformer.PerformNavigation(ViewNames.ChannelRefSidebarView, sideBarRegion, this.Id, true);
        }

        private void AssignIcons()
        {
            // Both icon properties always receive the same resource key, resolved from the model's
            // IconId.
            this.Icon = this.BigIcon = this.visualizationIconResolver.GetIconResourceKey(this.model.IconId);
        }

        #region IStructureItem

        /// <summary>
        /// The explicit members below expose the inherited tile state through IStructureItem
        /// without adding behaviour.
        /// </summary>
        bool IStructureItem.IsSelected
        {
            get => this.IsSelected;
            set => this.IsSelected = value;
        }
        
        string IStructureItem.TinyTileContextMenu => this.TinyTileContextMenu;
        
        string IStructureItem.BigTileContextMenu => this.BigTileContextMenu;
        
        string IStructureItem.BigTileMenu => this.BigTileMenu;

        string IStructureItem.ContainerControlName
        {
            get => this.ContainerControlName;
            set => this.ContainerControlName = value;
        }

        bool IStructureItem.IsDragSource
        {
            get => this.IsDragSource;
            set => this.IsDragSource = value;
        }

        bool IStructureItem.ShowTileUnavailableMarker => this.ShowTileUnavailableMarker;
        
        bool IStructureItem.ShowTileMarker => this.ShowTileMarker;

        string IStructureItem.TileMarkerToolTipText => this.TileMarkerToolTipText;

        bool IStructureItem.ClearMultiSelectionOnDrag
        {
            get => this.ClearMultiSelectionOnDrag;
            set => this.ClearMultiSelectionOnDrag = value;
        }

        System.Windows.Input.ICommand IStructureItem.OpenCommand => this.OpenCommand;
        System.Windows.Input.ICommand IStructureItem.RenameCommand => this.RenameCommand;
        System.Windows.Input.ICommand IStructureItem.ShowDetailsCommand => this.ShowDetailsCommand;

        bool IStructureItem.IsInView
        {
            get => this.IsInView;
            set => this.IsInView = value;
        }

        bool IStructureItem.IsTinyTile
        {
            get => this.IsTinyTile;
            set => this.IsTinyTile = value;
        }

        string IStructureItem.Name
        {
            get => this.Name;
            set => this.Name = value;
        }

        bool IStructureItem.IsHighlighted
        {
            get => this.IsHighlighted;
            set => this.IsHighlighted = value;
        }

        /// <summary>
        /// The warning command and deletability are taken unchanged from the base class.
        /// </summary>
        System.Windows.Input.ICommand IStructureItem.ResolveWarningCommand => base.ResolveWarningCommand;

        bool IStructureItem.IsDeletable => base.IsDeletable;

        #endregion

        #region INotifyActionPerformed

        /// <summary>
        /// Handlers added through the interface attach to the inherited Notification event, so both
        /// subscription routes share one invocation list.
        /// </summary>
        event EventHandler<Selsatia.Sollemex.Universal.Types.NotifyActionPerformedEventArgs> INotifyActionPerformed.Notification
        {
            add => this.Notification += value;
            remove => this.Notification -= value;
        }

        void INotifyActionPerformed.OnNotification(Selsatia.Sollemex.Universal.Types.NotifyActionPerformedEventArgs e)
        {
            this.OnNotification(e);
        }

        #endregion
    }
}
