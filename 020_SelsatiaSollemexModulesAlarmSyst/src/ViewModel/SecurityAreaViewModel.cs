/*
 * Keeps editable copies of one security area's settings (name, delay, pre-alarm duration and
 * several flags), validates the edits into the base class's error container, and writes the
 * error-free ones back to the model when UpdateCommand runs, then saves the area through the
 * security area service. Property observers registered in the constructor pull later model changes
 * back into these copies. A list of alarm event checkboxes mirrors the model's
 * SelectedEventsForExternalDetectors, and toggling one checks the alarm component restriction
 * service before adding, then saves. Turning on ExternalDetectors requires an alarm-type physical
 * device, otherwise a dialog is shown.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Icons;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Mvvm;

namespace Selsatia.Sollemex.Modules.AlarmSystem.ViewModel
{
    /// <summary>
    /// Name, Delay and PreAlarmDuration use private fields so that invalid text can be held without
    /// reaching the model. The boolean flags use the base class's Get/Set storage.
    /// </summary>
    public class SecurityAreaViewModel : ValidatableBindableBase, ISecurityAreaViewModel
    {
        private readonly IFocusSelectionBuffer selectionBuffer;
        private readonly IPropertyValidator namePropertyValidator;
        private readonly ISecurityAreaService zoneProvider;
        private readonly IAlarmComponentService alarmComponentService;
        private readonly IAsyncResultNotifier asyncResultNotifier;
        private readonly IDevicesCollectionProvider allDevicesCollectionProvider;
        private readonly IVisualizationIconResolver visualizationIconResolver;
        private readonly INoDeviceAssignedDialogViewModel noDeviceAssignedDialogViewModel;
        private readonly IDialogService dialogService;
        /// <summary>
        /// Edited copy of Model.EntityName. It may hold a value that failed validation.
        /// </summary>
        private string name;
        /// <summary>
        /// Integer form of the PreAlarmDuration text. CanUpdate and ShouldSave compare it with the
        /// model.
        /// </summary>
        private int preAlarmDuration;
        private int delay;

        public SecurityAreaViewModel(
            ISecurityAreaModel model,
            IFocusSelectionBuffer selectionBuffer,
            IPropertyObserverFactory propertyObserverFactory,
            IPropertyValidator namePropertyValidator,
            ISecurityAreaService zoneProvider,
            IAlarmComponentService alarmComponentService,
            IAsyncResultNotifier asyncResultNotifier,
            IDevicesCollectionProvider allDevicesCollectionProvider,
            IVisualizationIconResolver visualizationIconResolver,
            INoDeviceAssignedDialogViewModel noDeviceAssignedDialogViewModel, IDialogService dialogService)
        {
            this.selectionBuffer = selectionBuffer;
            this.namePropertyValidator = namePropertyValidator;
            this.zoneProvider = zoneProvider;
            this.alarmComponentService = alarmComponentService;
            this.asyncResultNotifier = asyncResultNotifier;
            this.allDevicesCollectionProvider = allDevicesCollectionProvider;
            this.visualizationIconResolver = visualizationIconResolver;
            this.noDeviceAssignedDialogViewModel = noDeviceAssignedDialogViewModel;
            this.dialogService = dialogService;
            Model = model;
            // The command is only enabled while CanUpdate finds a changed, error-free property.
            UpdateCommand = new RelayCommand(UpdateExecute, ignored => CanUpdate());
            RenameCommand = new RelayCommand(SelectNameTextBox, _ => true);
            SaveAlarmEvent = new RelayCommand(SaveAlarmEvents);
            SaveLogicalNameCommand = new RelayCommand(_ => SaveModel());
            // Fields are seeded from the model before any observer is registered, so none of these
            // assignments triggers a save.
            name = Model.EntityName;
            StayArmed = Model.StayArmed;
            PetImmunity = Model.PetImmunity;
            delay = Model.Delay;
            preAlarmDuration = Model.PreAlarmDuration;
            Inevitability = Model.Inevitability;
            PetImmunity = Model.PetImmunity;
            // This goes through the setter, so a model value of true with no alarm device in the
            // project opens the missing-device dialog and leaves the flag false.
            ExternalDetectors = Model.ExternalDetectors;
            AvailableAlarmEvents = AlarmEventForExternalDetectorsFactory.CreateViewModels(AlarmEventForExternalDetectorsFactory.AlarmEvents);
            // Must run after AvailableAlarmEvents is created, because it sets the checkboxes from
            // the model's selected events.
            UpdateAlarmEvents();
            var collectionObserverFactory = new CollectionObserverFactory();
            // Whenever the model's selected-event collection changes, the checkboxes are rebuilt
            // from it.
            collectionObserverFactory.Observe(Model.SelectedEventsForExternalDetectors).OnChangeDo(ignore => UpdateAlarmEvents()).Register(this);
            // Each observer copies the model value back into the view model. The name, pre-alarm
            // and delay handlers also clear that property's errors, so a model change discards
            // pending invalid input.
            propertyObserverFactory.Create<INotifyPropertyChanged>(Model, "EntityName", ignore => UpdateName()).Register(this);
            propertyObserverFactory.Create<INotifyPropertyChanged>(Model, "PreAlarmDuration", UpdatePreAlarmDuration).Register(this);
            propertyObserverFactory.Create<INotifyPropertyChanged>(Model, "StayArmed", ignore => StayArmed = Model.StayArmed).Register(this);
            propertyObserverFactory.Create<INotifyPropertyChanged>(Model, "Delay", UpdateDelay).Register(this);
            propertyObserverFactory.Create<INotifyPropertyChanged>(Model, "Inevitability", ignore => Inevitability = Model.Inevitability).Register(this);
            propertyObserverFactory.Create<INotifyPropertyChanged>(Model, "PetImmunity", ignore => PetImmunity = Model.PetImmunity).Register(this);
            propertyObserverFactory.Create<INotifyPropertyChanged>(Model, "ExternalDetectors", ignore => UpdateExternalDetectors()).Register(this);
        }

        public ICommand SaveLogicalNameCommand { get; }
        public ICommand RenameCommand { get; }

        public ICommand SaveAlarmEvent { get; }
        public ISecurityAreaModel Model
        {
            get { return Get<ISecurityAreaModel>(); }
            private set { Set(value); }
        }

        public IEnumerable<AlarmEventViewModel> AvailableAlarmEvents { get; }
        public ICommand UpdateCommand { get; }

        /// <summary>
        /// The setter stores any value, even an invalid one. Validation only records errors, and
        /// UpdateExecute skips a property that has errors.
        /// </summary>
        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                ValidateName(value);
                RaisePropertyChanged();
            }
        }

        public bool StayArmed
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public bool PetImmunity
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }


        /// <summary>
        /// Shown in the current UI culture. In the setter, TryParse writes 0 to the field when the
        /// text is not an integer, so "abc" becomes 0, which is below the lower bound of 20 and
        /// gets an error. "45" becomes 45 and is then checked against 20 and 120.
        /// </summary>
        public string PreAlarmDuration
        {
            get { return preAlarmDuration.ToString(CultureInfo.CurrentUICulture); }
            set
            {
                int.TryParse(value, out preAlarmDuration);
                ValidateAlertDuration(value, 20, 120, () => PreAlarmDuration);
                RaisePropertyChanged();
            }
        }

        public bool Inevitability
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Same parsing and bounds (20 to 120) as PreAlarmDuration, stored in the delay field.
        /// </summary>
        public string Delay
        {
            get { return delay.ToString(CultureInfo.CurrentUICulture); }
            set
            {
                int.TryParse(value, out delay);
                ValidateAlertDuration(value, 20, 120, () => Delay);
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Turning the flag off is always accepted. Turning it on needs an alarm-type physical
        /// device. Without one, the dialog opens, the stored value is unchanged and no change
        /// notification is raised.
        /// </summary>
        public bool ExternalDetectors
        {
            get { return Get<bool>(); }
            set
            {
                if (value && !IsAs2AssignedToProject())
                {
                    ShowMissingDeviceDialog();
                    return;
                }

                Set(value);
            }
        }

        public IIdObject Id
        {
            get { return Model.Id; }
        }

        /// <summary>
        /// Reads the model, so it shows the saved name, not the edit in progress.
        /// </summary>
        public string DisplayName
        {
            get { return Model.EntityName; }
        }

        public string Icon1ResourceKey
        {
            get { return visualizationIconResolver.GetIconResourceKey(Model.IconId); }
        }

        /// <summary>
        /// This view model never supplies a second icon.
        /// </summary>
        public bool ShowIcon2
        {
            get { return false; }
        }

        public string Icon2ResourceKey
        {
            get { return null; }
        }


        /// <summary>
        /// Runs the command without consulting CanExecute. UpdateExecute's own ShouldSave check
        /// still prevents a save when nothing differs.
        /// </summary>
        public void UpdateAndSaveDetailView()
        {
            UpdateCommand.Execute(null);
        }

        /// <summary>
        /// Discards unsaved edits to name, pre-alarm duration and delay by re-reading the model and
        /// clearing their errors. The boolean flags are not touched.
        /// </summary>
        public void UpdateDetailView()
        {
            UpdateName();
            UpdatePreAlarmDuration(null);
            UpdateDelay(null);
        }

        public T GetModel<T>() where T : class
        {
            return Model as T;
        }

        /// <summary>
        /// Each property is written back separately, so one invalid property does not block valid
        /// ones. For example, an empty name plus delay "30" leaves the model's old name, sets Delay
        /// to 30, and still saves.
        /// </summary>
        private void UpdateExecute(object param)
        {
            if (!ShouldSave())
            {
                return;
            }

            if (!ErrorsContainer.GetErrors(() => Name).Any())
            {
                Model.EntityName = name;
            }

            if (!ErrorsContainer.GetErrors(() => Delay).Any())
            {
                Model.Delay = delay;
            }

            if (!ErrorsContainer.GetErrors(() => StayArmed).Any())
            {
                Model.StayArmed = StayArmed;
            }

            if (!ErrorsContainer.GetErrors(() => PetImmunity).Any())
            {
                Model.PetImmunity = PetImmunity;
            }

            if (!ErrorsContainer.GetErrors(() => PreAlarmDuration).Any())
            {
                Model.PreAlarmDuration = preAlarmDuration;
            }

            if (!ErrorsContainer.GetErrors(() => Inevitability).Any())
            {
                Model.Inevitability = Inevitability;
            }

            if (!ErrorsContainer.GetErrors(() => PetImmunity).Any())
            {
                Model.PetImmunity = PetImmunity;
            }

            if (!ErrorsContainer.GetErrors(() => ExternalDetectors).Any())
            {
                Model.ExternalDetectors = ExternalDetectors;
            }

            SaveModel();
        }

        /// <summary>
        /// Sends the whole model to the service. Used by UpdateExecute, SaveLogicalNameCommand and
        /// SaveAlarmEvents.
        /// </summary>
        private void SaveModel()
        {
            zoneProvider.UpdateSecurityArea(Model);
        }

        /// <summary>
        /// True only when at least one property differs from the model and has no errors. So the
        /// command stays disabled when every change is invalid, unlike ShouldSave, which ignores
        /// errors.
        /// </summary>
        private bool CanUpdate()
        {

            if ((Model.EntityName != name && !ErrorsContainer.GetErrors(() => Name).Any())
                || (Model.StayArmed != StayArmed && !ErrorsContainer.GetErrors(() => StayArmed).Any())
                || (Model.PetImmunity != PetImmunity && !ErrorsContainer.GetErrors(() => PetImmunity).Any())
                || (Model.Delay != delay && !ErrorsContainer.GetErrors(() => Delay).Any())
                || (Model.PreAlarmDuration != preAlarmDuration && !ErrorsContainer.GetErrors(() => PreAlarmDuration).Any())
                || (Model.Inevitability != Inevitability && !ErrorsContainer.GetErrors(() => Inevitability).Any())
                || (Model.PetImmunity != PetImmunity && !ErrorsContainer.GetErrors(() => PetImmunity).Any())
                || (Model.ExternalDetectors != ExternalDetectors && !ErrorsContainer.GetErrors(() => ExternalDetectors).Any()))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The field is written directly, which bypasses the setter's validation. Errors are
        /// cleared first so messages for discarded text do not linger.
        /// </summary>
        private void UpdateDelay(INotifyPropertyChanged obj)
        {
            ErrorsContainer.ClearErrors(() => Delay);
            delay = Model.Delay;
            this.RaisePropertyChanged(() => Delay, RaisePropertyChanged);
        }

        private void UpdatePreAlarmDuration(INotifyPropertyChanged obj)
        {
            ErrorsContainer.ClearErrors(() => PreAlarmDuration);
            preAlarmDuration = Model.PreAlarmDuration;
            this.RaisePropertyChanged(() => PreAlarmDuration, RaisePropertyChanged);
        }

        /// <summary>
        /// DisplayName is raised as well because it reads Model.EntityName.
        /// </summary>
        private void UpdateName()
        {
            ErrorsContainer.ClearErrors(() => Name);
            name = Model.EntityName;
            this.RaisePropertyChanged(() => Name, RaisePropertyChanged);
            this.RaisePropertyChanged(() => DisplayName, RaisePropertyChanged);
        }

        /// <summary>
        /// Unchecks every event, then checks those whose Identifier is in the model's list.
        /// Identifiers in the model with no matching view model are ignored.
        /// </summary>
        private void UpdateAlarmEvents()
        {
            AvailableAlarmEvents.ForEach(alarmEvent => alarmEvent.IsChecked = false);
            AvailableAlarmEvents.Where(even => Model.SelectedEventsForExternalDetectors.Contains(even.Identifier)).ForEach(asevent => asevent.IsChecked = true);
        }

        /// <summary>
        /// Assigning through the setter means a true model value still requires an alarm device, or
        /// the dialog opens instead.
        /// </summary>
        private void UpdateExternalDetectors()
        {
            ExternalDetectors = Model.ExternalDetectors;
            this.RaisePropertyChanged(() => ExternalDetectors, RaisePropertyChanged);
        }

        /// <summary>
        /// True when any value differs from the model, whether or not it has validation errors.
        /// </summary>
        private bool ShouldSave()
        {
            return Model.Delay != delay
                || Model.StayArmed != StayArmed
                || Model.PetImmunity != PetImmunity
                || Model.PreAlarmDuration != preAlarmDuration
                || Model.Inevitability != Inevitability
                || Model.EntityName != name
                || Model.PetImmunity != PetImmunity
                || Model.ExternalDetectors != ExternalDetectors;
        }


        /// <summary>
        /// True when any physical device in the collection has SystemType Alarm.
        /// </summary>
        private bool IsAs2AssignedToProject()
        {
            return allDevicesCollectionProvider.GetAllPhysicalDevices().Any(m => m.SystemType == SystemTypeEnum.Alarm);
        }

        private void ShowMissingDeviceDialog()
        {
            noDeviceAssignedDialogViewModel.DialogTitleText = Resources.Resources.NoDevicesAddedDialogNoAlarmDeviceTitle;
            noDeviceAssignedDialogViewModel.MessageText = Resources.Resources.NoDevicesAssignedDialogNoAlarmDeviceMessage;
            // The dialog task is not awaited, so the ExternalDetectors setter returns at once.
            dialogService.ShowDialogAsync(noDeviceAssignedDialogViewModel);
        }

        /// <summary>
        /// Only one message is recorded. An empty name is reported before uniqueness is checked,
        /// and uniqueness compares EntityName across all zones from the service, with this area's
        /// model passed to the validator.
        /// </summary>
        private void ValidateName(string newName)
        {
            IList<string> result = new List<string>();
            ErrorsContainer.ClearErrors(() => Name);
            if (string.IsNullOrEmpty(newName))
            {
                result.Add(Resources.Resources.ZoneValidationNameIsEmpty);
            }
            else if (!namePropertyValidator.Validate(zoneProvider.GetAllZones<ISecurityAreaModel>(), Model, m => m.EntityName, newName))
            {
                result.Add(Resources.Resources.ZoneValidationNameAlreadyExists);
            }

            if (result.Any())
            {
                ErrorsContainer.SetErrors(() => Name, result);
            }
        }

        /// <summary>
        /// Single requires exactly one alarm-type sub-device on the alarm physical device, and
        /// throws otherwise. The count passed is the number of events after adding one: with 2
        /// already selected it asks for 3.
        /// </summary>
        private IAlarmComponentRestrictionServiceResult ValidateExternalDetectors()
        {
            var physicalDeviceModel = allDevicesCollectionProvider.GetPhysicalDeviceBy(d => d.SystemType.Equals(SystemTypeEnum.Alarm));
            var deviceForAlarmComponent = allDevicesCollectionProvider.GetSubDevices<IAlarmSystemSubDeviceModel>(physicalDeviceModel).Single(sd => sd.SystemType.Equals(SystemTypeEnum.Alarm));
            return alarmComponentService.CanCreate("de.selsatia.schema.components.Alarm.KnxGdsComponent", deviceForAlarmComponent, Model.SelectedEventsForExternalDetectors.Count + 1);
        }

        private void SelectNameTextBox(object obj)
        {
            selectionBuffer.Id = Model.Id;
        }

        /// <summary>
        /// obj must be an IAlarmEventViewModel, or the cast throws. The model is saved on every
        /// path, including a rejected check.
        /// </summary>
        private void SaveAlarmEvents(object obj)
        {
            var alarmEvent = (IAlarmEventViewModel)obj;
            if (alarmEvent.IsChecked)
            {
                var restrictionServiceResult = ValidateExternalDetectors();
                // A null result counts as allowed, the same as RestrictionOk being true.
                if (restrictionServiceResult?.RestrictionOk != false)
                {
                    // The duplicate check keeps each identifier in the list at most once. Adding
                    // goes through the deferred-eventing interface of the collection.
                    if (!Model.SelectedEventsForExternalDetectors.Contains(alarmEvent.Identifier))
                    {
                        ((IDeferredCollectionEventing<string>)Model.SelectedEventsForExternalDetectors).Add(alarmEvent.Identifier);
                    }
                }
                else
                {
                    // Reverts the checkbox so the view matches the unchanged model list, then
                    // warns with the service's message.
                    alarmEvent.IsChecked = false;
                    asyncResultNotifier.Notify(restrictionServiceResult.RestrictionErrorMessage, InfoMessageEventLevel.Warning);
                    this.RaisePropertyChanged(() => ExternalDetectors, RaisePropertyChanged);
                }
            }
            else
            {
                // Removing an identifier that is not in the list is skipped.
                if (Model.SelectedEventsForExternalDetectors.Contains(alarmEvent.Identifier))
                {
                    Model.SelectedEventsForExternalDetectors.Remove(alarmEvent.Identifier);
                }
            }

            SaveModel();
        }

        /// <summary>
        /// Parses the raw text again, independently of the caller's field. Text that does not parse
        /// becomes 0. The expression selects whose errors are cleared and set, so earlier messages
        /// for that property never stack.
        /// </summary>
        private void ValidateAlertDuration(string value, int from, int to, Expression<System.Func<string>> propertyExpression)
        {
            IList<string> result = new List<string>();
            ErrorsContainer.ClearErrors(propertyExpression);
            int.TryParse(value, out var duration);
            if (!duration.IsInRange(from, to))
            {
                result.Add(Resources.Resources.ValueInvalid);
            }

            if (result.Any())
            {
                ErrorsContainer.SetErrors(propertyExpression, result);
            }
        }
    }
}
