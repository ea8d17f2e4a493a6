using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.DynamicUI.Attribute;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Types;
using Selsatia.Sollemex.Universal.Types.DragDrop;
using Sollemex.LegacyModule.Contracts.Building;
using Sollemex.LegacyModule.Contracts.Properties;
using Sollemex.LegacyModule.Building.Util;
using Microsoft.Practices.Prism.Events;

namespace Sollemex.LegacyModule.Building.ViewModel
{
    /// <summary>
    /// Base class for elements with a building structure type.
    /// </summary>
    public abstract class TypedElementBase : DynamicViewModelBase, ITypedElement, IAutoSelectConsumer
    {
        private readonly bool isLeafNode;
        private readonly Lazy<ILocationCollection> childCollection;
        private readonly bool applySorting;
        private readonly IEventAggregator eventAggregator;
        private readonly IActionMessage messageProvider;

        private IGhostPreviewCollection previewEnabledChildCollection;

        private TypedElementTypeEnum? type;
        private TypedElementSubTypeEnum subType;

        private Action selectItem;

        private string name;
        private int tilesize;

        private ISmartIndex smartIndex;

        private bool isSelected;

        private string containerControlName;

        private RelayCommand openCommand;

        private double scrollPosition;

        /// <summary>
        /// Initializes a new instance of the <see cref="TypedElementBase"/> class.
        /// </summary>
        /// <param name="model">The model of the view model.</param>
        /// <param name="childCollection">The collection of child elements.</param>
        /// <param name="hasChilds">True if the element can hold child elements.</param>
        /// <param name="messageProvider"></param>
        /// <param name="eventAggregator"></param>
        /// <param name="applySorting"></param>
        protected TypedElementBase(IDynamicModel model, Lazy<ILocationCollection> childCollection, bool hasChilds, IActionMessage messageProvider, IEventAggregator eventAggregator, bool applySorting = true)
            : base(model)
        {
            this.messageProvider = messageProvider;
            this.eventAggregator = eventAggregator;
            this.applySorting = applySorting;

            this.childCollection = childCollection;
            isLeafNode = !hasChilds;

            SelectedBuildingTypes = new List<TypedElementBase>();

            // Each listener is added at most once for this model. Changes arrive through
            // ReceiveWeakEvent.
            PropertyChangedEventManagerHelper.AddListenerOnce(Model, this, "EntityName");

            // Note: We must listen to special properties so that they also property get synchronized.
            PropertyChangedEventManagerHelper.AddListenerOnce(Model, this, "Tilesize");
            PropertyChangedEventManagerHelper.AddListenerOnce(Model, this, "SortOrder");
            PropertyChangedEventManagerHelper.AddListenerOnce(Model, this, "RoomType");

            // Keeps SmartIndex notifications wired through the base class so the sort by
            // SmartIndex can react to them.
            RegisterPropertyChangeEvent(() => SmartIndex);

            ClearMultiSelectionOnDrag = true;
            // A no-op default, so ExecuteDrop can call SelectItem without a null check.
            SelectItem = () => { };
            IsDragSource = true;
            subType = TypedElementSubTypeEnum.Undefined;

            // Renaming is triggered by publishing a selection change with this model's id for the
            // view to handle.
            RenameCommand = new RelayCommand(_ => eventAggregator.GetEvent<SelectionChangedEvent>().Publish(new SelectionChangedEventArgs(Model.Id)));
        }

        /// <summary>
        /// An event handler to listen for notifications from the view model.
        /// </summary>
        public event EventHandler<NotifyActionPerformedEventArgs> Notification;

        public double ScrollPosition
        {
            get
            {
                return scrollPosition;
            }
            set
            {
                // Unchanged values raise no notification, which avoids needless binding updates
                // while scrolling.
                if (value.Equals(scrollPosition))
                {
                    return;
                }
                scrollPosition = value;
                OnPropertyChanged("ScrollPosition");
            }
        }

        /// <summary>
        /// Gets or sets the name replacement resource from xaml template.
        /// </summary>
        /// <remarks>
        /// This is needed in <see cref="usercontrolgroupgigaoproject.xaml"/> context menu.
        /// </remarks>
        public string ContainerControlName
        {
            get
            {
                return containerControlName;
            }
            set
            {
                containerControlName = value;
            }
        }

        public string TileIconResource
        {
            get
            {
                // A room's icon follows its room type and takes precedence over the subtype. The
                // resource key is the prefix plus the enum member name. An undefined enum value
                // yields just the prefix.
                var roomType = this as IRoomType;
                if (roomType != null)
                {
                    return "SelsatiaIconBuildingStructure" + Enum.GetName(typeof(TypedElementRoomSubTypeEnum), roomType.RoomType);
                }

                return "SelsatiaIconBuildingStructure" + Enum.GetName(typeof(TypedElementSubTypeEnum), SubType);
            }
        }

        public ICommand OpenCommand
        {
            get
            {
                // Created once and reused. The command parameter, cast to ITypedElement, is passed
                // on as the navigation parent, or null if the cast fails.
                return openCommand ?? (openCommand = new RelayCommand(parent => eventAggregator.GetEvent<TypedElementNavigationEvent>().Publish(new TypedElementNavigationEventArg(this, parent as ITypedElement)), _ => CanOpen(), true));
            }
        }

        /// <summary>
        /// Triggers inline editing of name.
        /// </summary>
        public ICommand RenameCommand { get; private set; }

        public ICommand DeleteElementsCommand
        {
            // A new command instance is built on every read, as with CreateCommand and
            // ChangeSizeCommand.
            get { return new RelayCommand(param => eventAggregator.GetEvent<TypedElementDeleteEvent>().Publish(new TypedElementDeleteEventArg(this)), _ => CanDelete(this)); }
        }

        public string TinyTileContextMenu
        {
            get
            {
                return "BuildingMenu";
            }
        }

        public string BigTileContextMenu
        {
            get
            {
                return "BuildingMenu";
            }
        }

        public string BigTileMenu
        {
            get
            {
                return "BuildingMenu";
            }
        }

        /// <summary>
        /// Gets the create command.
        /// </summary>
        public ICommand CreateCommand
        {
            get
            {
                var r = new RelayCommand(param => Create(param as IBuildingTemplateViewModel), param => CanAdd(param as ILocation));

                return r;
            }
        }

        public ICommand CreateBuildingCommand
        {
            get { return new RelayCommand(param => CreateTypedElement(TypedElementSubTypeEnum.Building), param => CanAdd(TypedElementSubTypeEnum.Building)); }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is leaf node.
        /// </summary>
        /// <value>       
        /// 	<c>true</c> if this instance is leaf node; otherwise, <c>false</c>.
        /// </value>
        public bool IsLeafNode
        {
            get
            {
                return isLeafNode;
            }
        }

        public ICommand ChangeSizeCommand
        {
            get
            {
                return new RelayCommand(
                    param =>
                    {
                        // The parameter must be a string holding an integer, as a XAML
                        // CommandParameter would give. Any other object fails the cast. The resize
                        // event is published even when ChangeTileSize ignored the value.
                        ChangeTileSize(int.Parse((string)param));
                        eventAggregator.GetEvent<TypedElementResizeEvent>().Publish(new TypedElementResizeEventArg(int.Parse((string)param)));
                    });
            }
        }

        public ICommand CreateBuildingTypeCommand
        {
            get
            {
                return
                    new RelayCommand(
                        param => Create((IBuildingTemplateViewModel)param),
                        param => CanAddBuildingType((IBuildingTemplateViewModel)param));
            }
        }

        public ILocationCollection ChildCollection
        {
            get
            {
                return childCollection.Value;
            }
        }

        public bool IsTinyTile { get; set; }

        /// <summary>
        /// Gets the collection of child elements for ui purposes, i.e.
        /// when drag and drop operations and creation of previews are involved.
        /// </summary>
        public IGhostPreviewCollection PreviewEnabledChildCollection
        {
            get
            {
                // The field is assigned before ApplySorting runs. ApplySorting reads
                // PreviewableChildren, which by default comes back here, so at that point it sees
                // the new collection instead of building another one. For leaf nodes this stays
                // null, so callers must allow for a null result.
                if (previewEnabledChildCollection == null && !IsLeafNode)
                {
                    // Note #1: IsLeafNode check prevents an infinite loop that happens if we access ChildCollection for leaf nodes.
                    // Note #2: Gets build on lazy base because of using 'childCollection.Value' instead of ChildCollection.
                    previewEnabledChildCollection = new GhostPreviewCollection(childCollection.Value);

                    if (applySorting)
                    {
                        ApplySorting();
                    }
                }
                return previewEnabledChildCollection;
            }
        }

        public TypedElementTypeEnum? Type
        {
            get
            {
                // Read from the model once and cached for the life of this instance. Later changes
                // to the model's "Type" member are not reflected here.
                if (!type.HasValue)
                {
                    var tc = System.ComponentModel.TypeDescriptor.GetConverter(typeof(TypedElementTypeEnum));
                    type = (TypedElementTypeEnum)tc.ConvertFrom(Model.GetMember("Type"));
                }
                return type;
            }
        }

        public TypedElementSubTypeEnum SubType
        {
            get
            {
                // Undefined is the "not loaded" marker, set in the constructor. If the model
                // itself holds Undefined, the model is read again on every access.
                if (subType == TypedElementSubTypeEnum.Undefined)
                {
                    var tc = System.ComponentModel.TypeDescriptor.GetConverter(typeof(TypedElementSubTypeEnum));
                    subType = (TypedElementSubTypeEnum)tc.ConvertFrom(Model.GetMember("Subtype"));
                }
                return subType;
            }
        }

        public bool IsStandardTileSize
        {
            get
            {
                return TileSize == 1;
            }
        }

        public bool IsDoubleTileSize
        {
            get
            {
                return TileSize == 2;
            }
        }

        public bool IsTripleTileSize
        {
            get
            {
                return TileSize == 3;
            }
        }

        public bool IsDragSource { get; set; }

        /// <summary>
        /// Gets or sets the flag that tells us whether an error message should be shown for a failed paste label operation.
        /// Note: Applies to buildings and floors only.
        /// </summary>
        public bool ShowPastedLabelError { get; set; }
       
        /// <summary>
        /// Gets or sets the flag that tells us whether a common label should be added to the new pasted (copied) element.
        /// </summary>
        public bool ShowPastedLabelCommon { get; set; }

        /// <summary>
        /// Gets the flag that tells us whether the selected objects must be cleared on drag and drop or not.
        /// </summary>
        public bool ClearMultiSelectionOnDrag { get; set; }
        
        public Action SelectItem
        {
            get { return selectItem; }
            set
            {
                selectItem = value;
            }
        }

        public string Name
        {
            get
            {
                // Cached until the model raises "EntityName", which resets it to null. A null
                // model member throws here.
                if (name == null)
                {
                    name = Model.GetMember("EntityName").ToString();
                }
                return name;
            }
            set
            {
                // Errors are cleared before the new name is written, so the indexer no longer
                // reports stale Name errors for it.
                ErrorsOnValidation.Clear();
                name = value;
                ((dynamic)Model).EntityName = name;
            }
        }

        public ISmartIndex SmartIndex
        {
            get
            {
                // Lazily created. Reads and writes go straight to the model's SmartIndex member,
                // so the two never diverge.
                return smartIndex ?? (smartIndex = new SmartIndex(() => Model.GetMember("SmartIndex").ToString(), newValue => ((dynamic)Model).SmartIndex = newValue));
            }
        }

        /// <summary>
        /// Gets the children of this instance, used for the tool tip preview.
        /// </summary>
        public IList Children
        {
            get
            {
                // Leaf nodes have no preview collection, so an empty list is returned for the tool
                // tip instead of null.
                return PreviewableChildren ?? new List<IStructureItem>();
            }
        }

        /// <summary>
        /// Gets the children of this instance.
        /// </summary>
        /// <value>The children.</value>
        public virtual IGhostPreviewCollection PreviewableChildren
        {
            get { return PreviewEnabledChildCollection; }
        }

        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                isSelected = value;
                // Raised on every set, even when the value is unchanged.
                OnPropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// Used for property building, is recreated on every multi selection
        /// </summary>
        public IList<TypedElementBase> SelectedBuildingTypes { get; set; }

        public int TileSize
        {
            get
            {
                // 0 marks "not loaded yet". The stored value is clamped to at least 1, so a stored
                // 0 reads as 1 and a stored 2 stays 2. Negative or non-numeric stored text throws
                // on parse.
                if (tilesize == 0)
                {
                    tilesize = Math.Max(int.Parse(Model.GetMember("Tilesize").ToString()), 1);
                }
                return tilesize;
            }
            set
            {
                // Writes through to the model only when the value changes. The model's echoed
                // "Tilesize" change then raises the size notifications.
                if (tilesize != value)
                {
                    tilesize = value;
                    ((dynamic)Model).Tilesize = tilesize;
                }
            }
        }

        public string DragDropMessage
        {
            get
            {
                return Name;
            }
        }

        public string ActionMessage
        {
            get
            {
                // Reflects the provider's current message, which is set by SetActionMessage.
                return messageProvider.Message;
            }
        }

        public bool ShowLocateableMessageOnCreateChild { get; set; }

        public bool IsInView { get; set; }

        /// <summary>
        /// Gets the standard size string.
        /// </summary>
        public string StandardSizeString
        {
            get
            {
                return Resources.StandardSizeString;
            }
        }

        /// <summary>
        /// Gets the double size string.
        /// </summary>
        public string DoubleSizeString
        {
            get
            {
                return Resources.DoubleSizeString;
            }
        }

        /// <summary>
        /// Gets the triple size string.
        /// </summary>
        public string TripleSizeString
        {
            get
            {
                return Resources.TripleSizeString;
            }
        }

        /// <summary>
        /// Gets the tool tip string.
        /// </summary>
        public string ToolTipString
        {
            get
            {
                return Resources.TooltipBuildingZoomMenu;
            }
        }

        /// <summary>
        /// Gets the rename string.
        /// </summary>
        public string RenameString
        {
            get
            {
                return Resources._Rename;
            }
        }

        /// <summary>
        /// Gets the open string.
        /// </summary>
        public string OpenString
        {
            get
            {
                return Resources.OpenString;
            }
        }

        /// <summary>
        /// Gets the delete string.
        /// </summary>
        public string DeleteString
        {
            get { return Resources._Delete; }
        }

        /// <summary>
        /// Gets the delete key gesture, used in tile context menu.
        /// </summary>
        public string KeyGestureDelete
        {
            get { return Resources.KeyGestureDelete; }
        }

        /// <summary>
        /// Returns the error message for the property with the given name.
        /// </summary>
        /// <param name="columnName">The name of a property or empty string.</param>
        /// <returns>Message string or empty string.</returns>
        public new string this[string columnName]
        {
            get
            {
                // Only "Name" has its own lookup. The first validation error's text is used as a
                // resource key to find the message. Once Error is set it is returned for every
                // column instead of the base result.
                if (columnName != null)
                {
                    switch (columnName)
                    {
                        case "Name":
                            IValidationError errors;
                            if (ErrorsOnValidation.ContainsKey(columnName) && ErrorsOnValidation.TryGetValue(columnName, out errors))
                            {
                                if (errors.HasErrors)
                                {
                                    Error = Resources.ResourceManager.GetString(errors.Errors.First().ToString());
                                }
                            }
                            break;
                    }
                }

                return Error ?? base[columnName];
            }
        }


        /// <summary>
        /// Receives events from the centralized event manager.
        /// </summary>
        /// <param name="managerType">The type of the <see cref="T:System.Windows.WeakEventManager" /> calling this method.</param>
        /// <param name="sender">Object that originated the event.</param>
        /// <param name="e">Event data.</param>
        /// <returns>
        /// true if the listener handled the event. It is considered an error by the <see cref="T:System.Windows.WeakEventManager" /> handling in WPF to register a listener for an event that the listener does not handle. Regardless, the method should return false if it receives an event that it does not recognize or handle.
        /// </returns>
        public override bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // The listener is registered only for model property changes, so e is expected to be
            // PropertyChangedEventArgs. SortOrder is listened to but has no case here, so it only
            // reaches the base handler.
            NotifyViewModelPropertyChanged(e as System.ComponentModel.PropertyChangedEventArgs);
            return base.ReceiveWeakEvent(managerType, sender, e);
        }

        /// <summary>
        /// Executes the drop action.
        /// </summary>
        /// <param name="operation">The operation.</param>
        public void ExecuteDrop(IDragDropOperationArgs operation)
        {
            switch (operation.Request)
            {
                // Move only forwards the operation to the children. Copy and Create also select
                // this item afterwards. Other requests are ignored.
                case DragDropOperations.Move:
                    {
                        ChildCollection.ExecuteDrop(operation);
                        break;
                    }
                case DragDropOperations.Copy:
                    {
                        ChildCollection.ExecuteDrop(operation);

                        SelectItem();

                        // The copy message and notification are raised only on tiny tiles.
                        if (IsTinyTile)
                        {
                            SetActionMessage(operation.DragItem as ILocationBase);
                            OnNotification(new NotifyActionPerformedEventArgs(NotifyActionPerformedEventArgs.ActionNameEnum.Copy));
                        }
                        break;
                    }
                case DragDropOperations.Create:
                    {
                        ChildCollection.ExecuteDrop(operation);
                        SelectItem();
                        break;
                    }
            }
        }

        public override string ToString()
        {
            // Uses the cached field, not Name, so calling it never reads the model. Before the
            // first Name read it gives the type name.
            return name ?? GetType().ToString();
        }

        /// <summary>
        /// Check whether a drop is possible, returns true if destination is valid, otherwise false.
        /// </summary>
        /// <param name="operationRequest">The operation request.</param>
        /// <returns></returns>
        public DragDropOperations CanDrop(IDragDropOperationArgs operationRequest)
        {
            // Leaf nodes answer None without touching ChildCollection, which must not be read for
            // them.
            return isLeafNode ? DragDropOperations.None : ChildCollection.CanDrop(operationRequest);
        }

        public void OnNotification(NotifyActionPerformedEventArgs e)
        {
            // The handler is copied first, so a subscriber removed concurrently cannot cause a
            // null call between the check and the call.
            var handler = Notification;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public void Detach()
        {
            // Reading the property may create and sort the preview collection just to detach it.
            // For leaf nodes it is null and nothing happens.
            if (PreviewEnabledChildCollection != null)
            {
                PreviewEnabledChildCollection.Detach();
            }
        }

        /// <summary>
        /// Gets all child <see cref="ITypedElement"/>s with the given subtype. 
        /// </summary>
        /// <param name="locationType">The type of the location to search for.</param>
        /// <returns>All child <see cref="ITypedElement"/>s with the given subtype.</returns>
        public IEnumerable<ITypedElement> GetChildLocations(TypedElementSubTypeEnum locationType)
        {
            // Only children of type Group with the requested subtype are returned. Other types are
            // skipped even when their subtype matches.
            return ChildCollection.Where(te => te.Type == TypedElementTypeEnum.Group && te.SubType == locationType);
        }

        /// <summary>
        /// Updates <see cref="TileSize" /> with <c>value</c> while crossing validity boundaries.
        /// </summary>
        /// <param name="value"></param>
        public void ChangeTileSize(int value)
        {
            // Values outside 1..3, and the current size, are ignored. Only the flags whose value
            // changes are raised. For example, 1 -> 3 raises IsStandardTileSize and
            // IsTripleTileSize but not IsDoubleTileSize.
            var currentSize = TileSize;
            if (value >= 1 && value <= 3 && currentSize != value)
            {
                TileSize = value;
                if (currentSize == 1 || value == 1)
                {
                    OnPropertyChanged("IsStandardTileSize");
                }
                if (currentSize == 2 || value == 2)
                {
                    OnPropertyChanged("IsDoubleTileSize");
                }
                if (currentSize == 3 || value == 3)
                {
                    OnPropertyChanged("IsTripleTileSize");
                }
            }
        }

        protected override void TypeValidator(IDynamicModel newModel)
        {
            // Only models of category TypedElement are accepted. Any other model throws before it
            // is used.
            if (newModel.Category != EntityType.TypedElement)
            {
                throw new DynamicViewModelTypeException(string.Format(CultureInfo.InvariantCulture, Resources.DynamicViewModelTypeExceptionText, this, Model));
            }
        }

        private void NotifyViewModelPropertyChanged(System.ComponentModel.PropertyChangedEventArgs propertyChangedEventArgs)
        {
            switch (propertyChangedEventArgs.PropertyName)
            {
                case "EntityName":
                    name = null;
                    OnPropertyChanged("Name");
                    break;
                case "Tilesize":
                    // The new value is taken as is, with no clamp. If it is 0, the next TileSize
                    // read treats the cache as not loaded and clamps again. All three size flags
                    // are raised because the old size is not known here.
                    tilesize = System.Convert.ToInt32(Model.GetMember("Tilesize"));
                    OnPropertyChanged("TileSize");
                    OnPropertyChanged("IsStandardTileSize");
                    OnPropertyChanged("IsDoubleTileSize");
                    OnPropertyChanged("IsTripleTileSize");
                    break;
                case "RoomType":
                    {
                        OnPropertyChanged("TileIconResource");
                        break;
                    }
            }
        }

        /// <summary>
        /// Creates the typed element with new entity.
        /// </summary>
        /// <param name="newSubType">The new sub type.</param>
        [Obsolete("Does not calculate the smart index - use Create with correct template instead.")]
        private void CreateTypedElement(TypedElementSubTypeEnum newSubType)
        {
            (ChildCollection as LocationCollection).CreateTypedElement(newSubType);
        }

        /// <summary>
        /// Does nothing for a null template. When ShowLocateableMessageOnCreateChild is set, the
        /// action message is taken from the template, not from the created child, and a
        /// SearchFromOutsideBuilding notification follows the creation.
        /// </summary>
        private void Create(IBuildingTemplateViewModel template)
        {
            if (template != null)
            {
                ChildCollection.CreateCommand.Execute(template);

                if (ShowLocateableMessageOnCreateChild)
                {
                    SetActionMessage(template);
                    OnNotification(new NotifyActionPerformedEventArgs(NotifyActionPerformedEventArgs.ActionNameEnum.SearchFromOutsideBuilding));
                }
            }
        }

        /// <summary>
        /// Checks if the given <see cref="TypedElementSubTypeEnum" /> can be added to the child collection.
        /// </summary>
        /// <param name="typedElementSubTypeEnum">The locationType.</param>
        /// <returns><c>true</c>, if item may be added.</returns>
        private bool CanAdd(TypedElementSubTypeEnum typedElementSubTypeEnum)
        {
            // Leaf nodes never accept children, and ChildCollection is not read for them.
            if (isLeafNode)
            {
                return false;
            }

            return ChildCollection.CanAdd(typedElementSubTypeEnum);
        }

        private bool CanAdd(ILocation location)
        {
            // A null or non-ILocation parameter disables the command.
            if (location == null || IsLeafNode)
            {
                return false;
            }

            return ChildCollection.CanAdd(location.SubType);
        }

        private bool CanAddBuildingType(IBuildingTemplateViewModel buildingTemplateViewModel)
        {
            if (IsLeafNode)
            {
                return false;
            }

            // The child collection's own create command decides, so the command's availability
            // matches what Create would execute.
            return ChildCollection.CreateCommand.CanExecute(buildingTemplateViewModel);
        }

        private void SetActionMessage(ILocationBase template)
        {
            messageProvider.SetMessage(template);
            // The property change is raised only when the provider returns a non-null message.
            if (ActionMessage != null)
            {
                OnPropertyChanged("ActionMessage");
            }
        }

        /// <summary>
        /// Simple helper to apply the standard ui element sorting to <see cref="PreviewEnabledChildCollection" />.
        /// </summary>
        private void ApplySorting()
        {
            // Sorting is added to the default WPF collection view of the children. Every binding
            // that uses the default view therefore shows children ordered by SmartIndex,
            // ascending.
            var view = System.Windows.Data.CollectionViewSource.GetDefaultView(PreviewableChildren);
            view.SortDescriptions.Add(new System.ComponentModel.SortDescription("SmartIndex", System.ComponentModel.ListSortDirection.Ascending));
        }

        private bool CanOpen()
        {
            if (IsLeafNode)
            {
                return false;
            }
            // On the building tile container, only elements that cannot hold devices open. On the
            // devices container, they open when they can hold devices, already have children, or
            // can hold typed elements. Any other container opens every non-leaf element.
            if (ContainerControlName == "usercontrolbuildingtilecontainer")
            {
                return !CanContainDevices();
            }
            if (ContainerControlName == "knxdevicescontainer")
            {
                return CanContainDevices() || ChildCollection.Any() || CanContainsTypeElements();
            }
            return true;
        }

        private bool CanContainDevices()
        {
            return SubType.CanContainDevices();
        }

        private bool CanContainsTypeElements()
        {
            return SubType.CanContainsTypeElements();
        }
    }
}
