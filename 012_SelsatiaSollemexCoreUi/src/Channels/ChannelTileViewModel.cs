/*
 * Presents a channel model as a draggable structure tile. The constructor stores the services,
 * fixes the menus and commands, resolves the icon once, and registers property observers so that
 * the icons and Name follow changes to the model's IconId and EntityName. The smart index is built
 * lazily on the first read of SmartIndex, and that read also registers its own observer. Its reads
 * and writes pass straight through to the model. Most IStructureItem members are explicit
 * implementations that forward to the base class, so the interface and the base share one state.
 */
namespace Selsatia.Sollemex.Core.Ui.Channels
{
    using System;
    using System.Windows;
    using System.Windows.Input;
    using Contracts;
    using Contracts.Buildings;
    using Contracts.DragDrop;
    using Contracts.Icons;
    using Contracts.Navigation;
    using ConfigurationServiceClient.Contracts;
    using Prism.Interactivity.InteractionRequest;
    using Interfaces.Channels;
    using Universal;
    using Universal.Collections;
    using Universal.Helper;
    using Universal.Interfaces;
    using Universal.Interfaces.DragDrop;
    using Universal.Interfaces.Helper;
    using Universal.Mvvm;
    using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

    public class ChannelTileViewModel : StructureItemBase, IChannelTileViewModel
    {
        private readonly IChannelModel model;
        private readonly IActionMessage messageProvider;
        private readonly INavigationRequestPerformer navigationRequestPerformer;
        private readonly IVisualizationIconResolver visualizationIconResolver;
        private readonly IBuildingZoomViewLeafNavigator openLeafView;
        /// <summary>
        /// The factory runs on the first read of SmartIndex, so until then no observer for the
        /// model's SmartIndex property exists.
        /// </summary>
        private readonly Lazy<SmartIndex> smartIndex;

        public ChannelTileViewModel(IChannelModel model, IActionMessage messageProvider, INavigationRequestPerformer navigationRequestPerformer, IVisualizationIconResolver visualizationIconResolver, IBuildingZoomViewLeafNavigator openLeafView)
        {
            this.IsDragSource = true;

            this.model = model;
            this.messageProvider = messageProvider;
            this.navigationRequestPerformer = navigationRequestPerformer;
            this.visualizationIconResolver = visualizationIconResolver;
            this.openLeafView = openLeafView;

            // All three menu slots use the same menu key.
            this.BigTileContextMenu = "ChannelMenu";
            this.BigTileMenu = "ChannelMenu";
            this.TinyTileContextMenu = "ChannelMenu";
            this.DeleteBuildingPartConfirmationRequest = null;

            // The command parameter is treated as the sidebar region name; the as cast turns a
            // non-string parameter into null. This command can always execute.
            this.ShowDetailsCommand = new RelayCommand(regionName => this.ShowDetails(regionName as string), regionName => true);
            // Whether the tile can open is decided by the leaf navigator's CanShowLeafContent;
            // executing opens the leaf view with the breadcrumb, because withoutBreadCrumb keeps
            // its default false.
            this.OpenCommand = new RelayCommand(
                _ => this.ShowLeafContent(),
                this.openLeafView.CanShowLeafContent,
                true);

            this.CreateCommand = new RelayCommand(
                ignore =>
                {
                },
                param => false);

            // Assigns the icons before any change arrives, so the tile has them from the start;
            // the IconId observer below repeats this on every change.
            this.AssignIcons();

            PropertyObserverFactory.CreateStatic(this.Model, () => this.Model.IconId, _ => 
            {
                this.AssignIcons();
            }).Register(this);

            // Name has no backing store and simply reads EntityName, so a change notification for
            // Name is all that is needed here.
            PropertyObserverFactory.CreateStatic(this.Model, () => this.Model.EntityName, ignore =>
            {
                this.RaisePropertyChanged(() => this.Name, this.RaisePropertyChanged);
            }).Register(this);

            // Deferred so that the model's SmartIndex is only observed once something reads
            // SmartIndex.
            this.smartIndex = new Lazy<SmartIndex>(CreateSmartIndex);
        }

        public ICommand CreateCommand { get; }

        /// <summary>
        /// The getter reads the model on every call, and the setter throws NotSupportedException.
        /// </summary>
        public string Name
        {
            get => model.EntityName;
            set => throw new NotSupportedException();
        }

        public IIdObject Id => model.Id;
        
        public IChannelModel Model => model;

        public ISmartIndex SmartIndex => smartIndex.Value;

        /// <summary>
        /// Icon and BigIcon are stored through the base Get/Set; AssignIcons always gives both the
        /// same resource key.
        /// </summary>
        public string Icon
        {
            get => Get<string>();
            set => Set(value);
        }

        public string BigIcon
        {
            get => Get<string>();
            set => Set(value);
        }
        
        public string ActionMessage => this.messageProvider.Message;

        /// <summary>
        /// Fixed values: a channel tile never reports a warning, and it always reports color code
        /// 2.
        /// </summary>
        public bool ShowWarningIcon => false;

        public int ColorCode => 2;

        public System.Windows.Media.DrawingBrush WarningIcon => null;

        public string DragDropMessage => model.EntityName;

        public InteractionRequest<Confirmation> DeleteBuildingPartConfirmationRequest
        {
            get => Get<InteractionRequest<Confirmation>>();
            private set => Set(value);
        }

        public object SelectedSecurityArea => null;

        public Visibility ShowSecurity => Visibility.Collapsed;

        bool IStructureItem.IsSelected { get => base.IsSelected; set => base.IsSelected = value; }

        string IStructureItem.TinyTileContextMenu => base.TinyTileContextMenu;

        string IStructureItem.BigTileContextMenu => base.BigTileContextMenu;

        string IStructureItem.BigTileMenu => base.BigTileMenu;

        string IStructureItem.ContainerControlName { get => base.ContainerControlName; set => base.ContainerControlName = value; }

        bool IStructureItem.IsDragSource { get => base.IsDragSource; set => base.IsDragSource = value; }

        bool IStructureItem.ShowTileUnavailableMarker =>  base.ShowTileUnavailableMarker;

        bool IStructureItem.ShowTileMarker => base.ShowTileMarker;

        string IStructureItem.TileMarkerToolTipText => base.TileMarkerToolTipText;

        bool IStructureItem.ClearMultiSelectionOnDrag { get => base.ClearMultiSelectionOnDrag; set => base.ClearMultiSelectionOnDrag = value; }

        ICommand IStructureItem.OpenCommand => base.OpenCommand;

        ICommand IStructureItem.RenameCommand => base.RenameCommand;

        ICommand IStructureItem.ShowDetailsCommand => base.ShowDetailsCommand;

        bool IStructureItem.IsInView { get => base.IsInView; set => base.IsInView = value; }

        bool IStructureItem.IsTinyTile { get => base.IsTinyTile; set => base.IsTinyTile = value; }

        bool IStructureItem.IsHighlighted { get => base.IsHighlighted; set => base.IsHighlighted = value; }

        ICommand IStructureItem.ResolveWarningCommand => base.ResolveWarningCommand;

        bool IStructureItem.IsDeletable => base.IsDeletable;

        event EventHandler<Selsatia.Sollemex.Universal.Types.NotifyActionPerformedEventArgs> INotifyActionPerformed.Notification
        {
            add => base.Notification += value;
            remove => base.Notification -= value;
        }

        /// <summary>
        /// The payload carries the channel's Id and the runtime type name, which comes from GetType
        /// and so is a subclass's name when a subclass is used.
        /// </summary>
        public ITransferObject CreateTransferObject()
        {
            return new SerializedServiceObject(this.Id, this.GetType().Name);
        }

        /// <summary>
        /// Returns null instead of throwing when the model is not a T, because of the as cast.
        /// </summary>
        public T GetModel<T>() where T : class
        {
            return this.Model as T;
        }

        public override string ToString()
        {
            return this.model.EntityName;
        }

        /// <summary>
        /// Opens the "ChannelNavigationView" leaf for this channel's Id; OpenCommand calls this
        /// with withoutBreadCrumb false.
        /// </summary>
        public void ShowLeafContent(bool withoutBreadCrumb = false)
        {
            this.openLeafView.Execute("ChannelNavigationView", this.Id, withoutBreadCrumb);
        }

        void INotifyActionPerformed.OnNotification(Selsatia.Sollemex.Universal.Types.NotifyActionPerformedEventArgs e)
        {
            base.OnNotification(e);
        }

        private void ShowDetails(string sideBarRegion)
        {
            // Navigates the parameter sidebar view into the region named by the command parameter,
            // for this channel's Id.
            this.navigationRequestPerformer.PerformNavigation(ViewNames.ParameterHostSidebarView, sideBarRegion, this.Id, true);
        }

        private void AssignIcons()
        {
            // The chained assignment resolves the key once and stores it in both properties.
            this.Icon = this.BigIcon = this.visualizationIconResolver.GetIconResourceKey(this.model.IconId);
        }

        private SmartIndex CreateSmartIndex()
        {
            // Runs only once, through the Lazy factory, so this observer is registered only once.
            // Later changes to the model's SmartIndex raise a change for the property, while the
            // wrapper instance itself stays the same.
            PropertyObserverFactory.CreateStatic(this.Model, () => this.Model.SmartIndex, _ =>
            {
                this.RaisePropertyChanged(() => this.SmartIndex, this.RaisePropertyChanged);
            }).Register(this);

            // The wrapper holds no value of its own: each read and write goes to the model through
            // these lambdas.
            return new SmartIndex(
                () => this.Model.SmartIndex,
                newValue => this.Model.SmartIndex = newValue);
        }
    }
}
