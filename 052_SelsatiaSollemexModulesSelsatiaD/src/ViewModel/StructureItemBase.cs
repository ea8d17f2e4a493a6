/*
 * Abstract base for structure items shown as tiles. It supplies inert defaults for the tile,
 * drag-and-drop, drop target and notification contracts, so subclasses override only what they
 * need. Most members return fixed values or localized resource strings. The only state kept here
 * is the message provider, the selection flag, the smart index text and its lazily created
 * wrapper. By default the item rejects every drop, never changes size, and has no open, rename or
 * details command.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.ViewModel
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;

    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces;
    using Selsatia.Sollemex.Modules.SelsatiaDevice.Properties;
    using Selsatia.Sollemex.Resources;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
    using Selsatia.Sollemex.Universal.Interfaces.Helper;
    using Selsatia.Sollemex.Universal.Types;
    using Selsatia.Sollemex.Universal.Types.DragDrop;

    using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
    using Microsoft.Practices.Prism.Mvvm;

    using Confirmation = Microsoft.Practices.Prism.Interactivity.InteractionRequest.Confirmation;

    public abstract class StructureItemBase : BindableBase,
        IStructureItem,
        IPositionable,
        IDragDropInfo,
        IDropTarget,
        INotifyActionPerformed
    {
        /// <summary>
        /// ActionMessage reads this provider on every get, so the text always follows the
        /// provider's current message. A null provider is stored as is and only fails when
        /// ActionMessage is read.
        /// </summary>
        private readonly IActionMessage messageProvider;

        private bool isSelected;

        /// <summary>
        /// Subclasses assign the open, rename and show details commands through the protected
        /// setters. Until they do, those commands stay null.
        /// </summary>
        protected StructureItemBase(IActionMessage messageProvider)
        {
            this.messageProvider = messageProvider;

            // The can-execute predicate always returns false, so controls bound to this command
            // stay disabled and the empty action never runs.
            this.ChangeSizeCommand = new RelayCommand(_ => { }, _ => false, false);
            this.OpenCommand = null;
            this.RenameCommand = null;
            this.ShowDetailsCommand = null;

            // By default, dragging this item clears any multi-selection; the property is settable
            // to change that.
            this.ClearMultiSelectionOnDrag = true;
        }

        /// <summary>
        /// Raised by OnNotification, with this item as the sender.
        /// </summary>
        public event EventHandler<NotifyActionPerformedEventArgs> Notification;

        public string ActionMessage
        {
            get { return this.messageProvider.Message; }
        }

        #region properties

        /// <summary>
        /// Null means no icon unless a subclass supplies one.
        /// </summary>
        public virtual DrawingBrush Icon
        {
            get { return null; }
        }

        #endregion

        public virtual double ScrollPosition { get; set; }

        /// <summary>
        /// Security display stays collapsed unless a subclass overrides this property.
        /// </summary>
        public virtual Visibility ShowSecurity
        {
            get { return Visibility.Collapsed; }
        }

        public virtual string BigTileContextMenu
        {
            get { return string.Empty; }
        }

        public virtual string BigTileMenu
        {
            get { return string.Empty; }
        }

        public ICommand ChangeSizeCommand { get; protected set; }

        public ICommand OpenCommand { get; protected set; }

        public string OpenString
        {
            get { return Selsatia.Sollemex.Modules.SelsatiaDevice.Properties.Resources.OpenString; }
        }

        public ICommand RenameCommand { get; protected set; }

        public string RenameString
        {
            get { return Selsatia.Sollemex.Modules.SelsatiaDevice.Properties.Resources._Rename; }
        }

        public ICommand ShowDetailsCommand { get; protected set; }

        /// <summary>
        /// Returns a new empty list on every read, so anything added to it is lost. Subclasses that
        /// have children must override this property.
        /// </summary>
        public virtual IList Children
        {
            get { return new List<IStructureItem>(); }
        }

        public bool ClearMultiSelectionOnDrag { get; set; }

        public string ContainerControlName { get; set; }

        public virtual string DeleteString
        {
            get { return Selsatia.Sollemex.Modules.SelsatiaDevice.Properties.Resources._Delete; }
        }

        public virtual string DragDropMessage
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Gets a value indicating whether building part is expanded to double size or not.
        /// </summary>
        public bool IsDoubleTileSize
        {
            get { return false; }
        }

        public bool IsDragSource { get; set; }

        public bool IsInView { get; set; }

        public bool IsSelected
        {
            get
            {
                return this.isSelected;
            }

            set
            {
                this.isSelected = value;
                // Raises the change notification on every assignment, even when the value has not
                // changed.
                this.RaisePropertyChanged(() => this.IsSelected);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this building part must be shown as tiny tile or not.
        /// </summary>
        public bool IsTinyTile { get; set; }

        /// <summary>
        /// The setter discards the value, so renaming through Name has no effect unless a subclass
        /// overrides it.
        /// </summary>
        public virtual string Name
        {
            get { return string.Empty; }
            set { }
        }

        public virtual IGhostPreviewCollection PreviewableChildren
        {
            get { return null; }
        }

        public virtual bool ShowPastedLabelCommon
        {
            get { return false; }
            set { }
        }

        public virtual bool ShowPastedLabelError
        {
            get { return false; }
        }

        public virtual bool ShowWarningIcon
        {
            get { return false; }
        }

        public ICommand ResolveWarningCommand
        {
            get { return null; }
        }

        /// <summary>
        /// Backing text for the smart index, starting at "1". Within this class it is read and
        /// written only through the delegates given to the SmartIndex wrapper.
        /// </summary>
        private string index = "1";

        private SmartIndex smartIndex;

        public virtual ISmartIndex SmartIndex
        {
            get
            {
                // Created on first read and cached afterwards. Its getter and setter lambdas are
                // bound to the index field, so every read returns the same wrapper over that text.
                return this.smartIndex ?? (this.smartIndex = new SmartIndex(() => this.index, value => this.index = value));
            }
        }

        /// <summary>
        /// Gets the standard size string to be displayed.
        /// </summary>
        public string StandardSizeString
        {
            get { return Selsatia.Sollemex.Resources.Resources.StandardSizeString; }
        }

        /// <summary>
        ///     Gets the size of the double.
        /// </summary>
        public string DoubleSizeString
        {
            get { return Selsatia.Sollemex.Resources.Resources.DoubleSizeString; }
        }

        /// <summary>
        /// Never assigned in this class; subclasses set it through the protected setter.
        /// </summary>
        public InteractionRequest<Confirmation> DeleteBuildingPartConfirmationRequest { get; protected set; }

        /// <summary>
        /// Fixed at 1, which matches IsDoubleTileSize always being false.
        /// </summary>
        public int TileSize
        {
            get { return 1; }
        }

        public virtual string TinyTileContextMenu
        {
            get { return string.Empty; }
        }

        public virtual string ToolTipString
        {
            get { return Selsatia.Sollemex.Modules.SelsatiaDevice.Properties.Resources.TooltipBuildingZoomMenu; }
        }

        /// <summary>
        /// Gets the triple size string to be displayed.
        /// </summary>
        public string TripleSizeString
        {
            get { return Selsatia.Sollemex.Resources.Resources.TripleSizeString; }
        }

        #region methods

        public void OnNotification(NotifyActionPerformedEventArgs e)
        {
            // The handler is copied to a local before the null check, so an unsubscribe between
            // the check and the call cannot leave a null delegate to invoke.
            var handler = this.Notification;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Rejects every drop, whatever the request contains.
        /// </summary>
        public DragDropOperations CanDrop(IDragDropOperationArgs operationRequest)
        {
            return DragDropOperations.Reject;
        }

        /// <summary>
        /// Empty, so a drop on this item changes nothing.
        /// </summary>
        public void ExecuteDrop(IDragDropOperationArgs operation)
        {
        }
        #endregion
    }
}
