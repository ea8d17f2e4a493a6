/*
 * Backs a side panel that shows and edits the values shared by the building parts selected in a
 * tree. When the shared SelectedItems collection changes, the handler adds or removes per-part
 * property observers and then calls RefreshSideBarValues. That method keeps only location view
 * models in selectedBuildings and shows the panel only when every selected item is one. It then
 * derives the displayed name, logical name, icon, zones, subtype and category from the first part,
 * or from agreement across all parts. Commands write edits back through the rename handler, a
 * repository or the zone service. All of them act on selectedBuildings, and the observers are
 * tracked in propertyObserverCollection by part Id.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Buildings.ViewModel;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Ui.Interfaces.Buildings;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.FeatureToggles;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Universal.Types;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using ISelectedTreeItemViewModelCollectionProvider = Selsatia.Sollemex.Core.Contracts.ISelectedTreeItemViewModelCollectionProvider;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

namespace Selsatia.Sollemex.Core.Ui.Buildings
{
    /// <summary>
    /// Property values live in the base class store through Get and Set. Validation errors kept in
    /// ErrorsContainer drive the Error text, the column indexer and the can-execute checks of the
    /// save commands.
    /// </summary>
    public class BuildingSideBarViewModel : ValidatableBindableBase, IBuildingSideBarViewModel
    {
        /// <summary>
        /// Called to create a new dialog each time a zone change affects parts that have child
        /// locations.
        /// </summary>
        private readonly Func<IDialogBase> messageDialogCreator;
        private readonly IBuildingAndDevicesViewConfiguration viewConfiguration;
        private readonly IZoneService zoneService;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IVisualizationElementsCollection visualizationElementsCollection;
        private readonly ISetCategoryAndTypeService setCategoryAndTypeService;
        private readonly IRenameBuildingPartHandler renameBuildingPartHandler;
        /// <summary>
        /// Observer subscriptions grouped by the Id of each building part, so that all of a part's
        /// observers can be disposed together when it leaves the selection.
        /// </summary>
        private readonly IDictionary<IIdObject, IList<IDisposable>> propertyObserverCollection = new Dictionary<IIdObject, IList<IDisposable>>();
        /// <summary>
        /// Holds the locations from the last refresh. It starts empty and is replaced rather than
        /// mutated, so observer lambdas that read this field always see the current selection.
        /// </summary>
        private ICollection<ILocationViewModel> selectedBuildings = new List<ILocationViewModel>();

        public BuildingSideBarViewModel(
            ISelectedTreeItemViewModelCollectionProvider selectedItemProvider,
            IBuildingAndDevicesViewConfiguration viewConfiguration,
            Func<IDialogBase> messageDialogCreator,
            IZoneService zoneService,
            IRepositoryFactory repositoryFactory,
            IVisualizationElementsCollection visualizationElementsCollection,
            ISetCategoryAndTypeService setCategoryAndTypeService,
            Func<ErrorsContainer<string>, string, IRenameBuildingPartHandler> renameBuildingPartHandlerCreator)
        {
            this.messageDialogCreator = messageDialogCreator;
            // The collection comes from the provider and is shared with it, so selection changes
            // made elsewhere reach the handler subscribed below.
            SelectedItems = selectedItemProvider.SelectedItems;
            this.viewConfiguration = viewConfiguration;
            this.zoneService = zoneService;
            this.repositoryFactory = repositoryFactory;
            this.visualizationElementsCollection = visualizationElementsCollection;
            this.setCategoryAndTypeService = setCategoryAndTypeService;
            // The handler receives ErrorsContainer and the key "Name", so the name errors it
            // reports are the ones SaveEntityNameCommand checks before it can run.
            renameBuildingPartHandler = renameBuildingPartHandlerCreator(ErrorsContainer, "Name");

            SelectedItems.CollectionChanged += SelectedBuildingTypesCollectionChanged;

            // Saving the icon is allowed only while no error is recorded for
            // VisualizationElements.
            SaveVisualizationTypeCommand = new RelayCommand(ExecuteChangeVisualizationType, CanExecuteChangeVisualizationType);
            ChangeSelectedSecurityAreaCommand = new RelayCommand(ChangeSelectedSecurityArea);
            ChangeSelectedDcsLineCommand = new RelayCommand(ChangeSelectedDcsLine);
            // Stays disabled while the Name setter's validation has left errors for the typed
            // name.
            SaveEntityNameCommand = new RelayCommand(_ => SaveEntityNameToModel(), _ => !ErrorsContainer.GetErrors(() => Name).Any());
            // SaveLogicalNameToModel checks these errors again after trimming, because trimming
            // can change the value.
            SaveLogicalNameCommand = new RelayCommand(_ => SaveLogicalNameToModel(), _ => !ErrorsContainer.GetErrors(() => LogicalName).Any());

            // ShowSecurity is computed rather than stored, so a change of the configuration flag
            // has to be turned into a change notification here; the next observer does the same
            // for ShowDcsLines.
            PropertyObserverFactory.CreateStatic(
                this.viewConfiguration,
                () => this.viewConfiguration.ShowSecurityAreas,
                _ => RaisePropertyChanged(() => ShowSecurity)).Register(this);

            PropertyObserverFactory.CreateStatic(
                this.viewConfiguration,
                () => this.viewConfiguration.ShowDcsLines,
                _ => RaisePropertyChanged(() => ShowDcsLines)).Register(this);

            // selectedBuildings is still empty at this point, so no observers are created yet.
            RegisterEvents(selectedBuildings);
            // The panel stays hidden until a refresh finds a selection made only of locations.
            ShowSidebar = false;
        }

        public event EventHandler<NotifyActionPerformedEventArgs> Notification;

        public ICommand ChangeSelectedSecurityAreaCommand { get; }

        public ICommand ChangeSelectedDcsLineCommand { get; }

        /// <summary>
        /// Returns the first message of the first entry that has errors, or an empty string when
        /// there are none.
        /// </summary>
        public string Error
        {
            get
            {
                if (!ErrorsContainer.HasErrors)
                {
                    return string.Empty;
                }

                return ErrorsContainer.GetAllErrors().First().Value.First();
            }
        }

        public string HelpChapter
        {
            get
            {
                return "main/Devices/DevicemanagerProperties.htm#DeviceManagerProperties";
            }
        }

        public IVisualizationElement SelectedVisualizationElement
        {
            get { return Get<IVisualizationElement>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Exposes the shared collection's items directly, without a copy.
        /// </summary>
        public ICollection<IVisualizationElement> VisualizationElements => visualizationElementsCollection.Items;

        public string Name
        {
            get
            {
                return Get<string>();
            }

            set
            {
                // Validation runs before the value is stored and checks against the models of the
                // current selection, so selectedBuildings must already hold the new selection.
                ValidateEntityName(value);
                Set(value);
            }
        }

        public string LogicalName
        {
            get
            {
                return Get<string>();
            }

            set
            {
                Set(value);
            }
        }

        /// <summary>
        /// Set during a refresh to the Id of the first selected part.
        /// </summary>
        public IIdObject NewAddedIdObject
        {
            get
            {
                return Get<IIdObject>();
            }

            set
            {
                Set(value);
            }
        }

        public ICommand SaveEntityNameCommand { get; }

        public ICommand SaveLogicalNameCommand { get; }

        public ICommand SaveVisualizationTypeCommand { get; }

        public IEnumerable<IZoneModel> SecurityAreas
        {
            get { return Get<IEnumerable<IZoneModel>>(); }
            set { Set(value); }
        }

        public IEnumerable<IZoneModel> DcsLines
        {
            get { return Get<IEnumerable<IZoneModel>>(); }
            set { Set(value); }
        }

        public ObservableCollection<IViewModel> SelectedItems { get; }

        public IZoneModel SelectedSecurityArea
        {
            get { return Get<IZoneModel>(); }
            set { Set(value); }
        }

        public IZoneModel SelectedDcsLine
        {
            get { return Get<IZoneModel>(); }
            set { Set(value); }
        }

        public TypedElementSubTypeEnum? SelectedSubType
        {
            get { return Get<TypedElementSubTypeEnum?>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Derived on every read from the view configuration; the observer in the constructor
        /// raises its change notification.
        /// </summary>
        public Visibility ShowSecurity
        {
            get
            {
                if (!viewConfiguration.ShowSecurityAreas)
                {
                    return Visibility.Collapsed;
                }

                return Visibility.Visible;
            }
        }

        public Visibility ShowDcsLines
        {
            get
            {
                if (!viewConfiguration.ShowDcsLines)
                {
                    return Visibility.Collapsed;
                }

                return Visibility.Visible;
            }
        }

        public bool ShowSidebar
        {
            get
            {
                return Get<bool>();
            }

            set
            {
                Set(value);
            }
        }

        public bool ShowEntityNameWatermarkHint
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public bool ShowLogicalNameWatermarkHint
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Read from the feature toggle on every get; this class raises no change notification for
        /// it.
        /// </summary>
        public bool LogicalNameReadOnly => !FeatureToggle.Instance["LogicalNameIsEditable"];

        public string Category
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Returns the first error recorded for the column, or null when it has none.
        /// </summary>
        public string this[string columnName] => ErrorsContainer.GetErrors(columnName).FirstOrDefault();

        public void OnNotification(NotifyActionPerformedEventArgs eventArgs)
        {
            Notification?.Invoke(this, eventArgs);
        }

        /// <summary>
        /// Example: if three items are selected and two are locations, the counts are 2 and 3, so
        /// the panel hides and the displayed values keep their previous contents. An empty
        /// selection also hides the panel. selectedBuildings is replaced in either case.
        /// </summary>
        public void RefreshSideBarValues(ICollection<IViewModel> selectedItems)
        {
            // This must come before the calculations below, because setting Name runs validation
            // against selectedBuildings.
            selectedBuildings = selectedItems.OfType<ILocationViewModel>().ToList();

            // The panel is shown only when every selected item is a location.
            ShowSidebar = selectedBuildings.Any() && selectedBuildings.Count.Equals(selectedItems.Count);
            if (ShowSidebar)
            {
                CalculateDisplayedEntityName(selectedBuildings);
                CalculateDisplayedLogicalName(selectedBuildings);
                UpdateIconId(selectedBuildings);
                TakeSecurityAreasFromFirstSelectedElement(selectedBuildings);
                TakeDcsLinesFromFirstSelectedElement(selectedBuildings);
                TakeSelectedSecurityAreaFromFirstSelectedElement(selectedBuildings);
                TakeSelectedDcsLineFromFirstSelectedElement(selectedBuildings);
                TakeSubTypeFromFirstSelectedElement(selectedBuildings);
                TakeTheIdObjectFromTheFirstSelectedElement(selectedBuildings);
                TakeCategoryFromTheFirstSelectedElement(selectedBuildings);
                // Observers are added only for parts of the current selection that have none yet,
                // so each building part keeps one set of observers, and all of them are disposed
                // together on unregister.
                RegisterEvents(selectedBuildings.Where(building => !propertyObserverCollection.ContainsKey(building.Id)).ToList());
            }
        }

        /// <summary>
        /// Only parts whose IconId differs from the chosen one are updated. Example: three parts
        /// are selected and two already have icon "7", so one part is changed and saved under
        /// "ChangeLogUpdateIcon" with its entity name. If no part differs, SaveChanges is not
        /// called.
        /// </summary>
        private void ExecuteChangeVisualizationType(object obj)
        {
            string iconId = GetSelectedIconId();

            // The comparison is between strings, so the chosen icon number is formatted with the
            // invariant culture, for example 12 becomes "12".
            IList<ILocationViewModel> toBeChanged = selectedBuildings.Where(building => !building.Model.IconId.Equals(iconId)).ToList();

            using (IRepository repository = repositoryFactory.CreateRepository())
            {
                foreach (ILocationViewModel element in toBeChanged)
                {
                    element.Model.IconId = iconId;
                    repository.Update(element.Model);
                }

                if (toBeChanged.Count == 1)
                {
                    repository.SaveChanges(
                        "ChangeLogUpdateIcon",
                        new LocalizationElement(toBeChanged.Single().Model.EntityName));
                }
                else if (toBeChanged.Count > 1)
                {
                    repository.SaveChanges(
                        "ChangeLogUpdateIcons",
                        new LocalizationElement(toBeChanged.Count.ToString(CultureInfo.InvariantCulture)));
                }
            }
        }

        private string GetSelectedIconId()
        {
            return SelectedVisualizationElement.IconId.ToString(CultureInfo.InvariantCulture);
        }

        private bool CanExecuteChangeVisualizationType(object obj)
        {
            return !ErrorsContainer.GetErrors(() => VisualizationElements).Any();
        }

        /// <summary>
        /// Adds the observer to the part's existing list, or starts a new list on the part's first
        /// observer.
        /// </summary>
        private void AddPropertyObserver(IViewModel viewModel, IDisposable createStatic)
        {
            if (propertyObserverCollection.ContainsKey(viewModel.Id))
            {
                propertyObserverCollection[viewModel.Id].Add(createStatic);
            }
            else
            {
                propertyObserverCollection.Add(viewModel.Id, new List<IDisposable> { createStatic });
            }
        }

        /// <summary>
        /// When all names match, for example "A" and "A", "A" is shown. When they differ, for
        /// example "A" and "B", the box is blank and shows the watermark hint. An empty input
        /// changes nothing.
        /// </summary>
        private void CalculateDisplayedEntityName(ICollection<ILocationViewModel> items)
        {
            if (items.Any())
            {
                if (AllSelectedBuildingsHaveEqualEntityName(items))
                {
                    Name = items.First().Name;
                    ShowEntityNameWatermarkHint = false;
                }
                else
                {
                    Name = string.Empty;
                    ShowEntityNameWatermarkHint = true;
                }
            }
        }

        /// <summary>
        /// The selection is cleared first, so a missing or non-numeric icon id on the first part
        /// leaves no element selected. For example, "5" selects the element found with the number
        /// 5.
        /// </summary>
        private void UpdateIconId(ICollection<ILocationViewModel> items)
        {
            SelectedVisualizationElement = null;
            if (items.Any() && int.TryParse(items.First().Model.IconId, out int iconId))
            {
                SelectedVisualizationElement = visualizationElementsCollection[iconId];
            }
        }

        /// <summary>
        /// Each name is compared to the first part's name using string Equals, which is ordinal and
        /// case-sensitive.
        /// </summary>
        private bool AllSelectedBuildingsHaveEqualEntityName(ICollection<ILocationViewModel> items)
        {
            return items.All(buildingPart => buildingPart.Name.Equals(items.First().Name));
        }

        /// <summary>
        /// A logical name is shown only for exactly one part; zero or several parts give an empty
        /// value with the hint.
        /// </summary>
        private void CalculateDisplayedLogicalName(ICollection<ILocationViewModel> items)
        {
            if (items.Count == 1)
            {
                LogicalName = items.First().Model.LogicalName;
                ShowLogicalNameWatermarkHint = false;
            }
            else
            {
                LogicalName = string.Empty;
                ShowLogicalNameWatermarkHint = true;
            }
        }

        /// <summary>
        /// Acts only when the new zone has an Id that differs from the first part's current area
        /// Id. A first part with no area also counts as different. If any part has child locations,
        /// the user chooses through the dialog; otherwise the zone is assigned to the selected
        /// parts directly.
        /// </summary>
        private void ChangeSelectedSecurityArea(object obj)
        {
            if (obj is IZoneModel newZone && newZone.Id?.Equals(selectedBuildings?.FirstOrDefault()?.SelectedSecurityArea?.Id) == false)
            {
                if (HasAtLeastOneLocationWithChildren())
                {
                    IDialogBase dialog = InitializeDialog(newZone);
                    // The dialog call is not awaited, so the re-read below reflects the state at
                    // the moment the call returns.
                    dialog.ShowDialogAsync();
                }
                else
                {
                    AssignSecurityAreaToSelected(newZone);
                }

                TakeSelectedSecurityAreaFromFirstSelectedElement(selectedBuildings);
                // Raised explicitly so that bindings read the value again, even if Set reported no
                // change.
                RaisePropertyChanged(() => SelectedSecurityArea);
            }
        }

        /// <summary>
        /// Same flow as ChangeSelectedSecurityArea, but it uses the first part's DCS line for the
        /// comparison and the DCS line assignment methods.
        /// </summary>
        private void ChangeSelectedDcsLine(object obj)
        {
            if (obj is IZoneModel newZone && newZone.Id?.Equals(selectedBuildings?.FirstOrDefault()?.SelectedDcsLine?.Id) == false)
            {
                if (HasAtLeastOneLocationWithChildren())
                {
                    IDialogBase dialog = InitializeDialog(newZone);
                    dialog.ShowDialogAsync();
                }
                else
                {
                    AssignDcsLineToSelected(newZone);
                }

                TakeSelectedDcsLineFromFirstSelectedElement(selectedBuildings);
                RaisePropertyChanged(() => SelectedDcsLine);
            }
        }

        /// <summary>
        /// Only direct children that are locations count; other kinds of children do not trigger
        /// the dialog.
        /// </summary>
        private bool HasAtLeastOneLocationWithChildren()
        {
            return selectedBuildings.Any(lvm => lvm.Children.OfType<ILocationViewModel>().Any());
        }

        /// <summary>
        /// Security areas get the zone texts and every other subtype gets the DCS line texts. Each
        /// dialog offers three commands: assign to the selected parts only, assign recursively, or
        /// cancel. Returns null when no dialog creator was given.
        /// </summary>
        private IDialogBase InitializeDialog(IZoneModel newZone)
        {
            IDialogBase dialog = null;
            if (messageDialogCreator != null)
            {
                dialog = messageDialogCreator();
                if (newZone.SubType.Equals(TypedElementSubTypeEnum.SecurityArea))
                {
                    dialog.Title = Resources.Resources.ZoneSelectionDialog_Title;
                    dialog.Content = Resources.Resources.ZoneSelectionDialog_Content;
                    dialog.Commands.Add(new MessageDialogCommand(
                        _ => AssignSecurityAreaToSelected(newZone),
                        Resources.Resources.ZoneSelectionDialog_JustSelectedDevice,
                        true));
                    dialog.Commands.Add(new MessageDialogCommand(
                        _ => AssignSecurityAreaRecursive(newZone),
                        Resources.Resources.ZoneSelectionDialog_RecursiveDevices));
                }
                else
                {
                    dialog.Title = Resources.Resources.DcsLineSelectionDialog_Title;
                    dialog.Content = Resources.Resources.DcsLineSelectionDialog_Content;
                    dialog.Commands.Add(new MessageDialogCommand(
                        _ => AssignDcsLineToSelected(newZone),
                        Resources.Resources.ZoneSelectionDialog_JustSelectedDevice,
                        true));
                    dialog.Commands.Add(new MessageDialogCommand(
                        _ => AssignDcsLineRecursive(newZone),
                        Resources.Resources.ZoneSelectionDialog_RecursiveDevices));
                }

                dialog.Commands.Add(new MessageDialogCommand(dialog.Close, Resources.Resources.Cancel));
            }

            return dialog;
        }

        /// <summary>
        /// Passes the models of every selected part to the recursive zone service call, under the
        /// change log key for sub-elements.
        /// </summary>
        private void AssignSecurityAreaRecursive(IZoneModel newZone)
        {
            zoneService.ChangeAssociatedZoneRecursive(
                "ChangeLogChangedAssociatedSecurityAreaWithSubElements",
                newZone,
                selectedBuildings.Select(buildingPart => buildingPart.Model).ToArray());
        }

        private void AssignDcsLineRecursive(IZoneModel newZone)
        {
            zoneService.ChangeAssociatedZoneRecursive(
                "ChangeLogChangedAssociatedDcsLineWithSubElements",
                newZone,
                selectedBuildings.Select(buildingPart => buildingPart.Model).ToArray());
        }

        /// <summary>
        /// Assigns the zone only to the selected parts' own models, not recursively.
        /// </summary>
        private void AssignSecurityAreaToSelected(IZoneModel newZone)
        {
            zoneService.ChangeAssociatedZone(
                "ChangeLogChangedAssociatedSecurityArea",
                newZone,
                selectedBuildings.Select(buildingPart => buildingPart.Model).ToArray());
        }

        private void AssignDcsLineToSelected(IZoneModel newZone)
        {
            zoneService.ChangeAssociatedZone(
                "ChangeLogChangedAssociatedDcsLine",
                newZone,
                selectedBuildings.Select(buildingPart => buildingPart.Model).ToArray());
        }

        /// <summary>
        /// Adds five observers per part: name, model logical name, security area, DCS line and
        /// model icon id. Each observer recomputes its value from the whole current selection, not
        /// only from the part that changed.
        /// </summary>
        private void RegisterEvents(IEnumerable<ILocationViewModel> items)
        {
            foreach (ILocationViewModel locationViewModel in items)
            {
                AddPropertyObserver(
                    locationViewModel,
                    PropertyObserverFactory.CreateStatic(locationViewModel, () => locationViewModel.Name, _ => CalculateDisplayedEntityName(selectedBuildings)));

                AddPropertyObserver(
                    locationViewModel,
                    PropertyObserverFactory.CreateStatic(locationViewModel.Model, () => locationViewModel.Model.LogicalName, _ => CalculateDisplayedLogicalName(selectedBuildings)));

                AddPropertyObserver(
                    locationViewModel,
                    PropertyObserverFactory.CreateStatic(locationViewModel, () => locationViewModel.SelectedSecurityArea, _ => TakeSelectedSecurityAreaFromFirstSelectedElement(selectedBuildings)));

                AddPropertyObserver(
                    locationViewModel,
                    PropertyObserverFactory.CreateStatic(locationViewModel, () => locationViewModel.SelectedDcsLine, _ => TakeSelectedDcsLineFromFirstSelectedElement(selectedBuildings)));

                AddPropertyObserver(
                    locationViewModel,
                    PropertyObserverFactory.CreateStatic(locationViewModel.Model, () => locationViewModel.Model.IconId, _ => UpdateIconId(selectedBuildings)));
            }
        }

        /// <summary>
        /// Add registers observers for new locations and Remove disposes the observers of removed
        /// ones. Every other action, such as Reset, Replace or Move, drops all observers. The
        /// refresh then recreates observers only for parts that lack an entry, so parts already
        /// registered by the Add branch are skipped.
        /// </summary>
        private void SelectedBuildingTypesCollectionChanged(object sender, NotifyCollectionChangedEventArgs eventArgs)
        {
            switch (eventArgs.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    RegisterEvents(eventArgs.NewItems.OfType<ILocationViewModel>());
                    break;
                case NotifyCollectionChangedAction.Remove:
                    UnregisterEvents(eventArgs.OldItems.OfType<ILocationViewModel>());
                    break;
                default:
                    UnregisterEvents();
                    break;
            }

            if (SelectedItems == null)
            {
                return;
            }

            // Works on a copied list so that the refresh is not affected by later changes to the
            // collection.
            RefreshSideBarValues(SelectedItems.ToList());
        }

        /// <summary>
        /// The available areas come from the first part only; the value is null when no parts are
        /// given.
        /// </summary>
        private void TakeSecurityAreasFromFirstSelectedElement(IEnumerable<ILocationViewModel> items)
        {
            SecurityAreas = items.FirstOrDefault()?.SecurityAreas;
        }

        private void TakeDcsLinesFromFirstSelectedElement(IEnumerable<ILocationViewModel> items)
        {
            DcsLines = items.FirstOrDefault()?.DcsLines;
        }

        /// <summary>
        /// The first part's area is shown only when every part has an area with the same UiType.
        /// Example: in three parts, two share the first part's UiType and one has no area, so the
        /// count is 2, which is not 3, and the result is null.
        /// </summary>
        private void TakeSelectedSecurityAreaFromFirstSelectedElement(ICollection<ILocationViewModel> items)
        {
            SelectedSecurityArea = null;

            if (items.Any())
            {
                int numberOfSelectedObjects = items.Count;
                IZoneModel selectedArea = items.FirstOrDefault()?.SelectedSecurityArea;
                int count = selectedArea == null ? 0 : items.Count(buildingPart =>
                    buildingPart.SelectedSecurityArea != null && buildingPart.SelectedSecurityArea.UiType.Equals(selectedArea.UiType));

                if (numberOfSelectedObjects == count)
                {
                    ILocationViewModel locationViewModel = items.FirstOrDefault();

                    if (locationViewModel != null)
                    {
                        SelectedSecurityArea = locationViewModel.SelectedSecurityArea;
                    }
                }
            }
        }

        private void TakeSelectedDcsLineFromFirstSelectedElement(ICollection<ILocationViewModel> items)
        {
            SelectedDcsLine = null;

            if (items.Any())
            {
                int numberOfSelectedObjects = items.Count;
                IZoneModel selectedDcsLine = items.FirstOrDefault()?.SelectedDcsLine;
                int count = selectedDcsLine == null ? 0 : items.Count(buildingPart =>
                    buildingPart.SelectedDcsLine != null && buildingPart.SelectedDcsLine.UiType.Equals(selectedDcsLine.UiType));

                if (numberOfSelectedObjects == count)
                {
                    ILocationViewModel locationViewModel = items.FirstOrDefault();

                    if (locationViewModel != null)
                    {
                        SelectedDcsLine = locationViewModel.SelectedDcsLine;
                    }
                }
            }
        }

        /// <summary>
        /// The subtype is shown only when all parts share the first part's subtype; otherwise it is
        /// null.
        /// </summary>
        private void TakeSubTypeFromFirstSelectedElement(ICollection<ILocationViewModel> items)
        {
            SelectedSubType = null;

            if (items.Any() && items.All(buildingPart => buildingPart.Model.SubType == items.First().Model.SubType))
            {
                SelectedSubType = items.First().Model.SubType;
            }
        }

        /// <summary>
        /// With an empty input, NewAddedIdObject keeps its previous value.
        /// </summary>
        private void TakeTheIdObjectFromTheFirstSelectedElement(IEnumerable<ILocationViewModel> items)
        {
            IViewModel viewModel = items.FirstOrDefault();
            if (viewModel != null)
            {
                NewAddedIdObject = viewModel.Id;
            }
        }

        /// <summary>
        /// The service reports the category through the first callback, which stores it. The second
        /// callback is given an empty body.
        /// </summary>
        private void TakeCategoryFromTheFirstSelectedElement(IEnumerable<ILocationViewModel> items)
        {
            ILocationViewModel viewModel = items.FirstOrDefault();
            if (viewModel != null)
            {
                setCategoryAndTypeService.SetCategoryAndType(
                    viewModel.Model,
                    category => Category = category,
                    _ => { },
                    this);
            }
        }

        /// <summary>
        /// Disposes every tracked observer and empties the map, for example when the selection is
        /// reset.
        /// </summary>
        private void UnregisterEvents()
        {
            foreach (var value in propertyObserverCollection)
            {
                value.Value.ForEach(disposable => disposable.Dispose());
            }

            propertyObserverCollection.Clear();
        }

        /// <summary>
        /// Ids that have no entry are ignored, so removing a non-location or an unregistered part
        /// does nothing.
        /// </summary>
        private void UnregisterEvents<T>(IEnumerable<T> items) where T : IViewModel
        {
            foreach (T item in items)
            {
                if (propertyObserverCollection.ContainsKey(item.Id))
                {
                    propertyObserverCollection[item.Id].ForEach(d => d.Dispose());
                    propertyObserverCollection.Remove(item.Id);
                }
            }
        }

        /// <summary>
        /// Falls back to an empty array when selectedBuildings is null.
        /// </summary>
        private void ValidateEntityName(string newName)
        {
            renameBuildingPartHandler.ValidateName(newName, selectedBuildings?.Select(selectedItem => selectedItem.Model)?.ToArray() ?? Array.Empty<ILocationModel>());
        }

        private void SaveEntityNameToModel()
        {
            renameBuildingPartHandler.SaveName(Name, selectedBuildings?.Select(selectedItem => selectedItem.Model)?.ToArray() ?? Array.Empty<ILocationModel>());
        }

        /// <summary>
        /// Trims the value first, for example "  L1 " becomes "L1". It then writes the value only
        /// to the first selected part's model and saves it through a new repository.
        /// </summary>
        private void SaveLogicalNameToModel()
        {
            LogicalName = LogicalName.Trim();

            if (!ErrorsContainer.GetErrors(() => LogicalName).Any())
            {
                ILocationViewModel viewModel = selectedBuildings.FirstOrDefault();
                if (viewModel != null)
                {
                    using (IRepository repository = repositoryFactory.CreateRepository())
                    {
                        viewModel.Model.LogicalName = LogicalName;
                        repository.UpdateAndSave(viewModel.Model);
                    }
                }
            }
        }
    }
}
