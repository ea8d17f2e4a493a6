/*
 * Backs a side bar that edits the current selection of building elements as a group. It shares the
 * provider's selected-items collection and listens to its changes. Through weak PropertyChanged
 * listeners it also follows each typed element's Name and each room's RoomType. From these it
 * recomputes the displayed name, the common room type and the common subtype, and raises
 * notifications for the bound properties. Setting Name only validates and stores a deferred rename
 * for the elements selected at that moment. The rename is applied when
 * RenameLastChangedSelectedElementsCommand executes, which is enabled only while no validation
 * entry exists.
 */
namespace Sollemex.LegacyModule.Building.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Input;

    using Sollemex.LegacyModule.Contracts.Building;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
    using Selsatia.Sollemex.Universal.Types;

    using Resources = Sollemex.LegacyModule.Contracts.Properties.Resources;
    using Microsoft.Practices.Prism.ViewModel;

    public class BuildingSideBarViewModel : NotificationObject, IWeakEventListener, IBuildingSideBarViewModel, IDataErrorInfo
    {
        #region private fields

        /// <summary>
        /// The same collection instance the provider exposes, not a copy, so selection changes made
        /// elsewhere arrive here through CollectionChanged.
        /// </summary>
        private readonly ObservableCollection<IViewModel> selectedBuildingTypes;

        /// <summary>
        /// ValidateEntityName clears this before adding, so it holds at most one entry: "Name" for
        /// a blank name, or "ignoreMe" while a mixed-name selection shows its empty placeholder.
        /// </summary>
        private readonly IDictionary<string, IValidationError> errorsOnValidation = new Dictionary<string, IValidationError>();

        /// <summary>
        /// Elements that currently have a Name listener; kept so that a Reset, whose event args
        /// carry no old items, can still unregister everything.
        /// </summary>
        private readonly List<ITypedElement> registeredItems = new List<ITypedElement>();

        private string name;

        /// <summary>
        /// One-shot flag: set just before the blank placeholder name is applied, and cleared by
        /// SetName right after that validation runs.
        /// </summary>
        private bool suppressInitialValidation;

        /// <summary>
        /// Rename captured by the last Name assignment; it stays null until Name is first set, and
        /// running it again repeats the same rename.
        /// </summary>
        private Action renameLastChangedSelectedElementsAction;

        private bool showSelectionHint = true;

        private bool showWatermarkHint;

        #endregion

        public BuildingSideBarViewModel(ISelectedTreeItemViewModelCollectionProvider selectedItemProvider)
        {
            this.selectedBuildingTypes = selectedItemProvider.SelectedItems;
            this.SelectedBuildingTypes.CollectionChanged += this.SelectedBuildingTypesCollectionChanged;

            // Items already selected before the subscription above raise no Add event, so they are
            // registered here.
            foreach (var viewModel in this.SelectedBuildingTypes.OfType<ITypedElement>())
            {
                this.RegisterEvents(viewModel);
                this.RegisterRoomEvents(viewModel);
            }
        }

        #region IBuildingSideBarViewModel

        public string HelpChapter
        {
            get
            {
                return "main/Devices/DevicemanagerProperties.htm#DeviceManagerProperties";
            }
        }

        public ObservableCollection<IViewModel> SelectedBuildingTypes
        {
            get
            {
                return this.selectedBuildingTypes;
            }
        }

        public bool ShowSelectionHint
        {
            get
            {
                return this.showSelectionHint;
            }

            set
            {
                this.showSelectionHint = value;
                this.RaisePropertyChanged(() => this.ShowSelectionHint);
            }
        }

        public bool ShowWatermarkHint
        {
            get
            {
                return this.showWatermarkHint;
            }

            set
            {
                this.showWatermarkHint = value;
                this.RaisePropertyChanged(() => this.ShowWatermarkHint);
            }
        }

        public ICommand RenameLastChangedSelectedElementsCommand
        {
            // A new command object is built on each read; its can-execute check reads IsValid at
            // the time it is evaluated.
            get { return new RelayCommand(this.RenameLastChangedSelectedElementsCommandHandler, param => this.IsValid, false); }
        }

        public string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                // Snapshot of the selection, so a later command run still renames the elements
                // that were selected when the name was typed.
                var currentSelectedElements = new List<IViewModel>(this.SelectedBuildingTypes);

                this.renameLastChangedSelectedElementsAction = () => this.RenameSelectedTypedElements(currentSelectedElements, value);
                this.SetName(value);
            }
        }

        public bool RoomTypeAvailability
        {
            get
            {
                // All returns true on an empty sequence, so an empty selection also reports room
                // types as available.
                return this.SelectedBuildingTypes.All(b => b is IRoomType);
            }
        }

        public TypedElementRoomSubTypeEnum? SelectedRoomType
        {
            get
            {
                // Yields a value only when at least one room is selected and all rooms share one
                // type; e.g. two rooms of the same type give that type, and one room of another
                // type besides them gives null.
                if (this.SelectedBuildingTypes.Any(b => b is IRoomType))
                {
                    if (this.SelectedBuildingTypes.OfType<IRoomType>().Select(r => r.RoomType).Distinct().Count() == 1)
                    {
                        var firstRoom = this.SelectedBuildingTypes.OfType<IRoomType>().First();
                        return firstRoom.RoomType;
                    }
                }

                return null;
            }
            set
            {
                // Null means a mixed or absent value and is ignored, so clearing the combo box
                // does not touch any room.
                if (value != null)
                {
                    foreach (var roomType in this.SelectedBuildingTypes.OfType<IRoomType>())
                    {
                        if (roomType.RoomType != value.GetValueOrDefault() || value == null)
                        {
                            roomType.RoomType = value.Value;
                        }
                    }
                }
            }
        }

        private IEnumerable<string> LocalizedRoomTypeNames
        {
            get
            {
                // Each enum name other than Undefined is used as a resource key, so the list holds
                // localized texts rather than enum values.
                var typeEnumValues = Enum.GetNames(typeof(TypedElementRoomSubTypeEnum));

                foreach (var name in typeEnumValues)
                {
                    if (name != Enum.GetName(typeof(TypedElementRoomSubTypeEnum), TypedElementRoomSubTypeEnum.Undefined))
                    {
                        yield return Resources.ResourceManager.GetString(name);
                    }
                }
            }
        }

        public ICollectionView AllRoomTypes
        {
            get
            {
                var view = CollectionViewSource.GetDefaultView(this.LocalizedRoomTypeNames);
                // The sort description has no property name, so the view sorts by the localized
                // strings themselves.
                view.SortDescriptions.Add(new SortDescription { Direction = ListSortDirection.Ascending });

                return view;
            }
        }

        public bool MultipleItemsSelected
        {
            get
            {
                return this.SelectedBuildingTypes.Count > 1;
            }
        }

        public TypedElementSubTypeEnum? SelectedSubType
        {
            get
            {
                // Null when no typed element is selected or when their subtypes differ; otherwise
                // the shared subtype.
                if (this.SelectedBuildingTypes.OfType<ITypedElement>().Any() && this.SelectedBuildingTypes.OfType<ITypedElement>().All(b => b.SubType == this.SelectedBuildingTypes.OfType<ITypedElement>().First().SubType))
                {
                    return this.SelectedBuildingTypes.OfType<ITypedElement>().First().SubType;
                }

                return null;
            }
        }

        private bool SelectedNamesAreIdentical
        {
            get
            {
                // All is true on an empty sequence, so the Any check is needed to report false
                // when nothing typed is selected.
                return this.SelectedBuildingTypes.OfType<ITypedElement>().All(b => b.Name == this.SelectedBuildingTypes.OfType<ITypedElement>().First().Name) 
                        && this.SelectedBuildingTypes.OfType<ITypedElement>().Any();
            }
        }

        #endregion

        #region IDataErrorInfo Members

        public string Error
        {
            get { return null;}
        }

        public string this[string columnName]
        {
            get
            {
                if (columnName != null)
                {
                    string par;
                    IValidationError error;
                    // Only the "Name" column reports errors; the "ignoreMe" entry is never shown,
                    // although it still makes IsValid false.
                    if ((par = columnName) != null && par == "Name" && this.errorsOnValidation.TryGetValue(columnName, out error))
                    {
                        if (error.HasErrors == false)
                        {
                            return null;
                        }

                        // The first error code's string form is the resource key for the message
                        // text.
                        return Resources.ResourceManager.GetString(error.Errors.First().ToString());
                    }
                }

                return null;
            }
        }

        #endregion

        public IIdObject NewAddedIdObject
        {
            get
            {
                // Id of the first selected item, or null when the selection is empty.
                var viewModel = this.SelectedBuildingTypes.FirstOrDefault();
                if (viewModel != null)
                {
                    return viewModel.Id;
                }

                return null;
            }
        }

        public bool IsValid
        {
            get
            {
                // Any entry counts, including "ignoreMe", so the rename command stays disabled
                // while the blank multi-selection placeholder is shown.
                return this.errorsOnValidation.Count == 0;
            }
        }

        private void RenameSelectedTypedElements(IEnumerable<IViewModel> renamingElements, string newName)
        {
            // Validation uses the current selection count, not the snapshot, so a selection change
            // before the command runs can change the outcome.
            this.ValidateEntityName(newName);
            if (this.IsValid)
            {
                foreach (var elementViewModel in renamingElements.OfType<ITypedElement>())
                {
                    // Only elements whose name actually differs are assigned, which avoids
                    // needless property change notifications on them.
                    if (!elementViewModel.Name.Equals(newName))
                    {
                        elementViewModel.Name = newName;
                    }
                }
            }
        }

        private void RenameLastChangedSelectedElementsCommandHandler(object obj)
        {
            if (this.renameLastChangedSelectedElementsAction != null)
            {
                this.renameLastChangedSelectedElementsAction();
            }
        }

        private void SetName(string value)
        {
            // Validation runs before the value is stored and before the flag is reset, so
            // suppressInitialValidation affects only this one call.
            this.ValidateEntityName(value);
            this.name = value;
            this.RaisePropertyChanged(() => this.Name);
            this.suppressInitialValidation = false;
        }

        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // PropertyChangedEventManager delivers PropertyChangedEventArgs; returning true
            // reports the event as handled.
            this.OnPropertyChanged(sender, e as PropertyChangedEventArgs);
            return true;
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            switch (propertyChangedEventArgs.PropertyName)
            {
                // Room listeners are filtered on "RoomType" and element listeners on "Name", so
                // only these two names arrive here.
                case "RoomType":
                    this.RaisePropertyChanged(() => this.SelectedRoomType);
                    break;
                case "Name":
                    // A renamed element refreshes the displayed name, which replaces the current
                    // text and validation state.
                    this.SetDisplayedName();
                    break;
            }
        }

        private void SelectedBuildingTypesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    this.RegisterEvents(e.NewItems.OfType<ITypedElement>());
                    break;
                case NotifyCollectionChangedAction.Remove:
                    this.UnregisterEvents(e.OldItems.OfType<ITypedElement>());
                    break;
                // The registered list is copied before unregistering because each unregistration
                // removes from that same list, which would otherwise break its enumeration.
                default:
                    // For Reset and other actions all registered items are unregistered, and the
                    // current items are registered afresh.
                    this.UnregisterEvents(this.registeredItems.ToList());

                    this.RegisterEvents(this.SelectedBuildingTypes.OfType<ITypedElement>());
                    break;
            }

            // The hint shows when no typed element is selected, including when the selection holds
            // only other view models.
            this.ShowSelectionHint = !this.SelectedBuildingTypes.OfType<ITypedElement>().Any();

            this.SetDisplayedName();

            this.RaisePropertyChanged(() => this.SelectedRoomType);
            this.RaisePropertyChanged(() => this.RoomTypeAvailability);
            this.RaisePropertyChanged(() => this.SelectedSubType);
            this.RaisePropertyChanged(() => this.MultipleItemsSelected);
            this.RaisePropertyChanged(() => this.NewAddedIdObject);
        }

        /// <summary>
        /// With no typed element in the selection, the name field keeps its previous value and the
        /// watermark is left unchanged.
        /// </summary>
        private void SetDisplayedName()
        {
            if (!this.MultipleItemsSelected)
            {
                if (this.SelectedBuildingTypes.OfType<ITypedElement>().Any())
                {
                    this.SetName(this.SelectedBuildingTypes.OfType<ITypedElement>().First().Name);
                    this.ShowWatermarkHint = false;
                }
            }
            else
            {
                if (this.SelectedNamesAreIdentical)
                {
                    this.SetName(this.SelectedBuildingTypes.OfType<ITypedElement>().First().Name);
                    this.ShowWatermarkHint = false;
                }
                else
                {
                    // Example: two elements named "A" and "B" give an empty name. Validation then
                    // adds "ignoreMe" instead of a NotNull error, and the watermark shows. The
                    // user's next edit is validated normally.
                    this.suppressInitialValidation = true;
                    this.SetName(string.Empty);
                    this.ShowWatermarkHint = true;
                }
            }
        }

        private void UnregisterEvents(IEnumerable<IViewModel> items)
        {
            // Each item is cast to ITypedElement; callers pass only typed elements.
            foreach (ITypedElement viewModel in items)
            {
                this.UnregisterEvents(viewModel);
                this.UnregisterRoomEvents(viewModel);
            }
        }

        private void RegisterEvents(IEnumerable<ITypedElement> items)
        {
            foreach (var viewModel in items)
            {
                this.RegisterEvents(viewModel);
                this.RegisterRoomEvents(viewModel);
            }
        }

        private void UnregisterRoomEvents(ITypedElement viewModel)
        {
            if (viewModel is IRoomType)
            {
                // Listeners are removed with the same property filter used when adding them.
                PropertyChangedEventManager.RemoveListener(viewModel, this, "RoomType");
            }
        }

        private void UnregisterEvents(ITypedElement viewModel)
        {
            PropertyChangedEventManager.RemoveListener(viewModel, this, "Name");
            this.registeredItems.Remove(viewModel);
        }

        private void RegisterRoomEvents(ITypedElement selectedBuildingType)
        {
            if (selectedBuildingType is IRoomType)
            {
                PropertyChangedEventManager.AddListener(selectedBuildingType, this, "RoomType");
            }
        }

        private void RegisterEvents(ITypedElement selectedBuildingType)
        {
            // PropertyChangedEventManager holds this listener weakly, so the subscription alone
            // does not keep the side bar alive.
            PropertyChangedEventManager.AddListener(selectedBuildingType, this, "Name");
            this.registeredItems.Add(selectedBuildingType);
        }

        private void ValidateEntityName(string newName)
        {
            this.errorsOnValidation.Clear();

            if (!this.MultipleItemsSelected)
            {
                // Requiring a count of exactly one means an empty selection never gets a NotNull
                // error.
                if (string.IsNullOrWhiteSpace(newName) && this.SelectedBuildingTypes.Count == 1)
                {
                    this.errorsOnValidation.Add("Name", new ValidationError(ErrorCodes.NotNull));
                    return;
                }
            }
            else
            {
                if (this.suppressInitialValidation == false)
                {
                    if (string.IsNullOrWhiteSpace(newName))
                    {
                        this.errorsOnValidation.Add("Name", new ValidationError(ErrorCodes.NotNull));
                        return;
                    }
                }
                else
                {
                    // Recorded so that IsValid becomes false without any message appearing on the
                    // Name field.
                    this.errorsOnValidation.Add("ignoreMe", new ValidationError(ErrorCodes.IgnoreValidation));
                }
            }
        }
    }
}
