/*
 * Provides the abstract base view model for items shown as tiles in the building structure. It
 * holds tile-size flags, selection, highlight, drag and view state, localized menu labels and
 * command slots. Bindable state is kept through the base class's Get and Set helpers, while
 * commands and menu strings are left for derived classes to assign through protected setters.
 * Notifications are raised through OnNotification, which hands the invocation to a dispatcher
 * helper instead of calling handlers directly. Drop handling and children are virtual defaults
 * that derived classes override.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Threading;
using Selsatia.Sollemex.Core.Contracts.ChangeIcon;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Contracts.Buildings
{
    public abstract class StructureItemBase : ValidatableBindableBase
    {
        /// <summary>
        /// Tile size starts as standard with double and triple off, and items are deletable unless
        /// a subclass changes IsDeletable.
        /// </summary>
        protected StructureItemBase()
        {
            // A do-nothing command whose CanExecute always returns false, so resizing stays
            // disabled until a subclass assigns its own command through the protected setter.
            ChangeSizeCommand = new RelayCommand(execute => { }, canExecute => false, false);
            IsStandardTileSize = true;
            IsDoubleTileSize = false;
            IsTripleTileSize = false;
            IsDeletable = true;
        }

        public event EventHandler<NotifyActionPerformedEventArgs> Notification;
        /// <summary>
        /// Each read builds a new, empty collection, so the base reports no children and callers
        /// never get the same instance twice; subclasses override this to supply real children.
        /// </summary>
        public virtual IGhostPreviewCollection Children
        {
            get { return new GhostPreviewCollection(new SelsatiaObservableCollection<object>()); }
        }

        public string TileMarkerToolTipText { get; set; }

        /// <summary>
        /// Menu and tooltip labels are read from the resources on every access rather than cached.
        /// </summary>
        public string StandardSizeString
        {
            get { return Resources.Resources.StandardSizeString; }
        }

        public string TripleSizeString
        {
            get { return Resources.Resources.TripleSizeString; }
        }

        public string DoubleSizeString
        {
            get { return Resources.Resources.DoubleSizeString; }
        }

        public string DeleteString
        {
            get { return Resources.Resources._Delete; }
        }

        public string RenameString
        {
            get { return Resources.Resources._Rename; }
        }

        public string OpenString
        {
            get { return Resources.Resources.OpenString; }
        }

        public string ChangeIconString
        {
            get { return Resources.Resources.ChangeIcon; }
        }

        public string ToolTipString
        {
            get { return Resources.Resources.TooltipBuildingZoomMenu; }
        }
        public bool IsDeletable { get; protected set; }

        /// <summary>
        /// Both marker flags are constant false in this class and are not virtual, so an override
        /// cannot turn them on.
        /// </summary>
        public bool ShowTileMarker
        {
            get { return false; }
        }

        public bool ShowTileUnavailableMarker
        {
            get { return false; }
        }

        public bool IsHighlighted
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public double ScrollPosition
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        public bool ClearMultiSelectionOnDrag
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public string ContainerControlName
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public bool IsDragSource
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public bool IsInView
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public bool IsStandardTileSize
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public bool IsDoubleTileSize
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public bool IsTripleTileSize
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public bool IsTinyTile
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public string BigTileContextMenu
        {
            get { return Get<string>(); }
            protected set { Set(value); }
        }

        public string BigTileMenu
        {
            get { return Get<string>(); }
            protected set { Set(value); }
        }

        public string TinyTileContextMenu
        {
            get { return Get<string>(); }
            protected set { Set(value); }
        }

        public bool IsSelected
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }
        public ICommand ChangeSizeCommand { get; protected set; }
        public ICommand RenameCommand { get; protected set; }
        public ICommand ShowDetailsCommand { get; protected set; }
        public ICommand OpenCommand { get; protected set; }
        public ICommand ResolveWarningCommand { get; protected set; }

        public IChangeIconControlViewModel ChangeIconViewModel
        {
            get { return Get<IChangeIconControlViewModel>(); }
            protected set { Set(value); }
        }

        /// <summary>
        /// Copies the event delegate first, so the handlers invoked are those subscribed when this
        /// is called. The null check inside the dispatched action makes a call with no subscribers
        /// do nothing.
        /// </summary>
        public void OnNotification(NotifyActionPerformedEventArgs e)
        {
            var handler = Notification;
            // Invocation is handed to the dispatch helper at Normal priority rather than run
            // directly here.
            Universal.Helper.Dispatch.Action(() => handler?.Invoke(this, e), DispatcherPriority.Normal, true);
        }

        /// <summary>
        /// The default drop does nothing and returns an already completed task; subclasses override
        /// it to accept drops.
        /// </summary>
        public virtual Task ExecuteDrop(IDragDropOperationArgs operation)
        {
            return Task.CompletedTask;
        }
    }
}
