/*
 * Shows and edits the alarm system's alert settings: siren durations, three vital time windows,
 * alarm forwarding, four alarm PINs and, for each alarm type, which security areas are associated.
 * Initialize finds the first alarm sub-device of the first physical device whose SystemType is
 * Alarm and makes it the Model. It copies the Model's values into bindable properties and
 * registers observers that push later model changes back into them. It runs from the constructor
 * and again on every change of the physical device collection. Edited durations and PINs are
 * validated into ErrorsContainer and reach the Model only through Save, which copies a field only
 * when it has no errors. Security area toggles skip Save and go to the repository at once.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Interactivity;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.AlarmSystem.ViewModel
{
    public class AlertSettingsViewModel : ValidatableBindableBase, IAlertSettingsViewModel
    {
        /// <summary>
        /// The four association names, one per alarm type. Initialize walks them to observe each
        /// associated-area collection. InitializeAssociatedSecurityAreas walks them to fill the
        /// matching checkbox array.
        /// </summary>
        private static readonly IEnumerable<QualifiedName> AlarmTypes = new[]
        {
            QualifiedName.FireAlarmSecurityAreas,
            QualifiedName.PanicAlarmSecurityAreas,
            QualifiedName.VitalAlarmSecurityAreas,
            QualifiedName.MedicalAlarmSecurityAreas
        };

        private readonly IDevicesCollectionProvider allDevicesCollectionProvider;
        private readonly INavigationHistory navigationHistory;
        private readonly INavigationRequestCreator navigationRequestCreator;
        private readonly INavigationRequestPerformer navigationRequestPerformer;
        private readonly ICurrentProjectProvider projectProvider;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IZoneService zoneService;
        /// <summary>
        /// Backing fields hold the value as edited in the view, valid or not, so Save can read it
        /// directly. The Update methods can also overwrite it from the Model without going through
        /// the validating setter.
        /// </summary>
        private int alertingInDoorSireneAcousticSignalDuration;

        private int alertingOutDoorSireneAcousticSignalDuration;

        private int alertingOutDoorSireneOpticalSignalDuration;

        public AlertSettingsViewModel(
            IRepositoryFactory repositoryFactory,
            IZoneService zoneService,
            INavigationRequestCreator navigationRequestCreator,
            ICurrentProjectProvider projectProvider,
            INavigationHistory navigationHistory, INavigationRequestPerformer navigationRequestPerformer,
            IDevicesCollectionProvider allDevicesCollectionProvider)
        {
            this.repositoryFactory = repositoryFactory;
            this.zoneService = zoneService;

            this.navigationRequestCreator = navigationRequestCreator;
            this.projectProvider = projectProvider;
            this.navigationHistory = navigationHistory;
            this.navigationRequestPerformer = navigationRequestPerformer;
            this.allDevicesCollectionProvider = allDevicesCollectionProvider;

            // Each array has five slots, but the shown code writes only indices 1 to 4, taken from
            // security area SmartIndex values, so slot 0 stays false.
            SecurityAreaFireAlarm = new bool[5];
            SecurityAreaPanicAlarm = new bool[5];
            SecurityAreaVitalAlarm = new bool[5];
            SecurityAreaMedicalAlarm = new bool[5];

            SaveCommand = new RelayCommand(Save);

            // Each command receives the bound parameter. The four Change commands cast it to
            // ISecurityAreaModel and toggle that area's association under their own alarm type.
            OpenRemoteAlarmCommand = new RelayCommand(_ =>
            {
                this.OpenRemoteAlarmConfiguration();
            });

            ChangeSecurityAreaFireAlarmCommand = new RelayCommand(securityAreaModel =>
            {
                this.ChangeSecurityArea((ISecurityAreaModel)securityAreaModel, QualifiedName.FireAlarmSecurityAreas);
            });

            ChangeSecurityAreaPanicAlarmCommand = new RelayCommand(securityAreaModel =>
            {
                this.ChangeSecurityArea((ISecurityAreaModel)securityAreaModel, QualifiedName.PanicAlarmSecurityAreas);
            });

            ChangeSecurityAreaVitalAlarmCommand = new RelayCommand(securityAreaModel =>
            {
                this.ChangeSecurityArea((ISecurityAreaModel)securityAreaModel, QualifiedName.VitalAlarmSecurityAreas);
            });

            ChangeSecurityAreaMedicalAlarmCommand = new RelayCommand(securityAreaModel =>
            {
                this.ChangeSecurityArea((ISecurityAreaModel)securityAreaModel, QualifiedName.MedicalAlarmSecurityAreas);
            });

            this.SecurityAreaSelectionEnabled = true;

            // Runs Initialize again whenever the physical device collection changes, so an alarm
            // device added after construction is picked up.
            new CollectionObserverFactory().Observe(allDevicesCollectionProvider.GetAllPhysicalDevices())
                .OnChangeDo(_ => this.Initialize())
                .Register(this);

            // If no alarm device or sub-device exists yet, Initialize leaves Model null, and Save
            // and UpdateAlertSettingsView then do nothing.
            Initialize();
        }

        /// <summary>
        /// Together with AlarmForwardingOnlyAtKeypads, this checkbox stands for the model's single
        /// FwdToOtherSaLoudnessType, and Save folds the two back into one value.
        /// </summary>
        public bool AlarmForwardingActive
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public bool AlarmForwardingOnlyAtKeypads
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Valid range is 1 to 30 inclusive. The value is stored even when out of range, so the
        /// view keeps showing it with an error, while Save leaves the Model's value untouched.
        /// </summary>
        public int AlertingInDoorSireneAcousticSignalDuration
        {
            get => this.alertingInDoorSireneAcousticSignalDuration;

            set
            {
                this.alertingInDoorSireneAcousticSignalDuration = value;

                this.ValidateAlertDuration(value, 1, 30, () => this.AlertingInDoorSireneAcousticSignalDuration);
                this.RaisePropertyChanged(nameof(this.AlertingInDoorSireneAcousticSignalDuration));
            }
        }

        /// <summary>
        /// Valid range is 0 to 180 inclusive, so zero is accepted here, unlike in the other two
        /// durations. Example: 200 is stored and gets the ValueInvalid error, and Save keeps the
        /// model's previous value.
        /// </summary>
        public int AlertingOutDoorSireneAcousticSignalDuration
        {
            get => this.alertingOutDoorSireneAcousticSignalDuration;

            set
            {
                this.alertingOutDoorSireneAcousticSignalDuration = value;

                this.ValidateAlertDuration(value, 0, 180, () => this.AlertingOutDoorSireneAcousticSignalDuration);
                this.RaisePropertyChanged(nameof(this.AlertingOutDoorSireneAcousticSignalDuration));
            }
        }

        public int AlertingOutDoorSireneOpticalSignalDuration
        {
            get => this.alertingOutDoorSireneOpticalSignalDuration;

            set
            {
                // Valid range is 3 to 60 inclusive. Validation reads the passed value, not the
                // field, so validating before the assignment gives the same result as the other
                // two setters, which assign first.
                this.ValidateAlertDuration(value, 3, 60, () => this.AlertingOutDoorSireneOpticalSignalDuration);

                this.alertingOutDoorSireneOpticalSignalDuration = value;
                this.RaisePropertyChanged(nameof(this.AlertingOutDoorSireneOpticalSignalDuration));
            }
        }

        public ICommand ChangeSecurityAreaFireAlarmCommand { get; }

        public ICommand ChangeSecurityAreaMedicalAlarmCommand { get; }

        public ICommand ChangeSecurityAreaPanicAlarmCommand { get; }

        public ICommand ChangeSecurityAreaVitalAlarmCommand { get; }

        /// <summary>
        /// The vital windows are TimeSpan values on the Model and DateTime values here.
        /// DateTimeSpanConverter converts them on load, in the observers and in Save.
        /// </summary>
        public System.DateTime FirstVitalEndTime
        {
            get { return Get<System.DateTime>(); }
            set { Set(value); }
        }

        public System.DateTime FirstVitalStartTime
        {
            get { return Get<System.DateTime>(); }
            set { Set(value); }
        }

        public IAlarmSystemDeviceSetting Model
        {
            get { return Get<IAlarmSystemDeviceSetting>(); }
            private set { Set(value); }
        }

        public ICommand OpenRemoteAlarmCommand { get; }

        public ICommand SaveCommand { get; }

        public System.DateTime SecondVitalEndTime
        {
            get { return Get<System.DateTime>(); }
            set { Set(value); }
        }

        public System.DateTime SecondVitalStartTime
        {
            get { return Get<System.DateTime>(); }
            set { Set(value); }
        }

        public IZoneModel MainSecurityArea
        {
            get { return Get<IZoneModel>(); }
            private set { Set(value); }
        }

        public IZoneModel SecurityArea2
        {
            get { return Get<IZoneModel>(); }
            set { Set(value); }
        }

        public bool[] SecurityAreaFireAlarm
        {
            get { return Get<bool[]>(); }
            set { Set(value); }
        }

        public bool[] SecurityAreaMedicalAlarm
        {
            get { return Get<bool[]>(); }
            set { Set(value); }
        }

        public bool[] SecurityAreaPanicAlarm
        {
            get { return Get<bool[]>(); }
            set { Set(value); }
        }

        public bool[] SecurityAreaVitalAlarm
        {
            get { return Get<bool[]>(); }
            set { Set(value); }
        }

        public IZoneModel SecurityArea3
        {
            get { return Get<IZoneModel>(); }
            set { Set(value); }
        }

        public IZoneModel SecurityArea4
        {
            get { return Get<IZoneModel>(); }
            set { Set(value); }
        }

        public int SelectedTabIndex
        {
            get { return Get<int>(); }
            // Switching tabs discards unsaved PIN and duration edits. PINs are reloaded through
            // their validating setters, and durations through UpdateAlertSettingsView, which also
            // clears their errors. Vital times and the forwarding checkboxes are not reloaded.
            set
            {
                Set(value);
                if (this.Model != null)
                {
                    this.LoadAlarmPinsFromModel();
                }

                this.UpdateAlertSettingsView();
            }
        }

        /// <summary>
        /// Set once to true in the constructor and never changed afterwards.
        /// </summary>
        public bool SecurityAreaSelectionEnabled { get; }

        public System.DateTime ThirdVitalEndTime
        {
            get { return Get<System.DateTime>(); }
            set { Set(value); }
        }

        public System.DateTime ThirdVitalStartTime
        {
            get { return Get<System.DateTime>(); }
            set { Set(value); }
        }

        public string FireAlarmPin
        {
            get { return Get<string>(); }
            set
            {
                // Validation runs before Set, so the new errors are already stored when the
                // HasErrors and Error notifications below are raised and the view reads them.
                this.ValidateAlarmPin(() => this.FireAlarmPin, value);
                Set(value);
                this.RaisePropertyChanged(() => this.FireAlarmPinHasErrors, this.RaisePropertyChanged);
                this.RaisePropertyChanged(() => this.FireAlarmPinError, this.RaisePropertyChanged);
            }
        }

        public string MedicalAlarmPin
        {
            get { return Get<string>(); }
            set
            {
                this.ValidateAlarmPin(() => this.MedicalAlarmPin, value);
                Set(value);
                this.RaisePropertyChanged(() => this.MedicalAlarmPinHasErrors, this.RaisePropertyChanged);
                this.RaisePropertyChanged(() => this.MedicalAlarmPinError, this.RaisePropertyChanged);
            }
        }

        public string PanicAlarmPin
        {
            get { return Get<string>(); }
            set
            {
                this.ValidateAlarmPin(() => this.PanicAlarmPin, value);
                Set(value);
                this.RaisePropertyChanged(() => this.PanicAlarmPinHasErrors, this.RaisePropertyChanged);
                this.RaisePropertyChanged(() => this.PanicAlarmPinError, this.RaisePropertyChanged);
            }
        }

        public string VitalAlarmPin
        {
            get { return Get<string>(); }
            set
            {
                this.ValidateAlarmPin(() => this.VitalAlarmPin, value);
                Set(value);
                this.RaisePropertyChanged(() => this.VitalAlarmPinHasErrors, this.RaisePropertyChanged);
                this.RaisePropertyChanged(() => this.VitalAlarmPinError, this.RaisePropertyChanged);
            }
        }

        /// <summary>
        /// Each Error property returns the first message stored for its PIN, or null when there is
        /// none. HasErrors follows from that, and Save checks it before copying a PIN.
        /// </summary>
        public bool FireAlarmPinHasErrors => this.FireAlarmPinError != null;

        public string FireAlarmPinError => this.ErrorsContainer.GetErrors(() => this.FireAlarmPin).FirstOrDefault();

        public bool VitalAlarmPinHasErrors => this.VitalAlarmPinError != null;

        public string VitalAlarmPinError => this.ErrorsContainer.GetErrors(() => this.VitalAlarmPin).FirstOrDefault();

        public bool MedicalAlarmPinHasErrors => this.MedicalAlarmPinError != null;

        public string MedicalAlarmPinError => this.ErrorsContainer.GetErrors(() => this.MedicalAlarmPin).FirstOrDefault();

        public bool PanicAlarmPinHasErrors => this.PanicAlarmPinError != null;

        public string PanicAlarmPinError => this.ErrorsContainer.GetErrors(() => this.PanicAlarmPin).FirstOrDefault();

        /// <summary>
        /// Reloads only the three siren durations from the Model. The guard is needed because Model
        /// stays null until an alarm device is found.
        /// </summary>
        public void UpdateAlertSettingsView()
        {
            if (this.Model != null)
            {
                this.UpdateAlertingInDoorSireneAcousticSignalDuration();
                this.UpdateAlertingOutDoorSireneAcousticSignalDuration();
                this.UpdateAlertingOutDoorSireneOpticalSignalDuration();
            }
        }

        /// <summary>
        /// True when the other PIN currently holds the same value and is a different property.
        /// Properties are compared by member name, so a PIN never clashes with itself. Example:
        /// with FireAlarmPin at "123", setting PanicAlarmPin to "123" makes the Fire check true.
        /// Two null PINs also compare equal.
        /// </summary>
        private static bool EqualsOtherManualAlarm(System.Linq.Expressions.Expression<System.Func<string>> pinProperty, string value, System.Linq.Expressions.Expression<System.Func<string>> otherProperty)
        {
            return otherProperty.Compile().Invoke() == value && pinProperty.GetExpressionMemberName() != otherProperty.GetExpressionMemberName();
        }

        /// <summary>
        /// Toggles one area's association. If the area is already associated under the given name,
        /// the association is deleted; otherwise it is created. A null association list counts as
        /// not associated. The change is saved at once with the same change-log key as Save. This
        /// method does not touch the checkbox arrays; they change only in
        /// UpdateAssociatedSecurityAreas, InitializeAssociatedSecurityAreas and
        /// SetAssociationProperty.
        /// </summary>
        private void ChangeSecurityArea(ISecurityAreaModel securityAreaModel, QualifiedName associationName)
        {
            var allSecurityAreaAssociations =
                this.zoneService.GetAssociatedZonesByName<ISecurityAreaModel>(this.Model, associationName);

            using (var repository = this.repositoryFactory.CreateRepository())
            {
                if (allSecurityAreaAssociations != null && allSecurityAreaAssociations.Contains(securityAreaModel))
                {
                    repository.DeleteAssociation(this.Model, securityAreaModel, associationName);
                }
                else
                {
                    repository.CreateAssociation(this.Model, securityAreaModel, associationName);
                }

                repository.SaveChanges("ChangeLogAlertSettingsChanged");
            }
        }

        /// <summary>
        /// Lazily yields three requests for MiddleRegion, in order: the opened project by its
        /// current id, the alarm system container with the Alarm context tag, then the requested
        /// view. No request is created until PerformNavigation enumerates the sequence.
        /// </summary>
        private IEnumerable<INavigationRequest> CreateNavigationRequest(string viewName)
        {
            yield return this.navigationRequestCreator.CreateNavigationRequest("OpenedProject", "MiddleRegion",
                this.projectProvider.GetCurrentProjectId());

            yield return this.navigationRequestCreator.CreateNavigationRequest("AlarmSystemContainer", "MiddleRegion",
                null,
                new Dictionary<string, string> { { "context", NavigationContextTags.Alarm } });

            yield return this.navigationRequestCreator.CreateNavigationRequest(viewName, "MiddleRegion");
        }

        /// <summary>
        /// Mirrors later changes of each Model property into this view model. Durations go through
        /// the Update methods, which skip range checks and clear errors. Vital times are converted
        /// to DateTime, and the forwarding type is split into the two checkboxes. PINs are assigned
        /// through their setters and so are validated again. Must run after Model is set, because
        /// each observer is bound to the current Model instance.
        /// </summary>
        private void CreatePropertyObservers()
        {
            PropertyObserverFactory.CreateStatic(this.Model, () => this.Model.AlertingOutDoorSireneAcousticSignalDuration,
                    _ => this.UpdateAlertingOutDoorSireneAcousticSignalDuration())
                .Register(this);

            PropertyObserverFactory.CreateStatic(this.Model, () => this.Model.AlertingOutDoorSireneOpticalSignalDuration,
                    _ => this.UpdateAlertingOutDoorSireneOpticalSignalDuration())
                .Register(this);

            PropertyObserverFactory.CreateStatic(this.Model, () => this.Model.AlertingInDoorSireneAcousticSignalDuration,
                    _ => this.UpdateAlertingInDoorSireneAcousticSignalDuration())
                .Register(this);

            PropertyObserverFactory.CreateStatic(this.Model, () => this.Model.FirstVitalStartTime,
                ignore =>
                    this.FirstVitalStartTime =
                        Selsatia.Sollemex.Universal.Helper.DateTimeSpanConverter.ConvertToDateTime(this.Model.FirstVitalStartTime))
                .Register(this);

            PropertyObserverFactory.CreateStatic(this.Model, () => this.Model.FirstVitalEndTime,
                ignore =>
                    this.FirstVitalEndTime =
                        Selsatia.Sollemex.Universal.Helper.DateTimeSpanConverter.ConvertToDateTime(this.Model.FirstVitalEndTime))
                .Register(this);

            PropertyObserverFactory.CreateStatic(this.Model, () => this.Model.SecondVitalStartTime,
                ignore =>
                    this.SecondVitalStartTime =
                        Selsatia.Sollemex.Universal.Helper.DateTimeSpanConverter.ConvertToDateTime(this.Model.SecondVitalStartTime))
                .Register(this);

            PropertyObserverFactory.CreateStatic(this.Model, () => this.Model.SecondVitalEndTime,
                ignore =>
                    this.SecondVitalEndTime =
                        Selsatia.Sollemex.Universal.Helper.DateTimeSpanConverter.ConvertToDateTime(this.Model.SecondVitalEndTime))
                .Register(this);

            PropertyObserverFactory.CreateStatic(this.Model, () => this.Model.ThirdVitalStartTime,
                ignore =>
                    this.ThirdVitalStartTime =
                        Selsatia.Sollemex.Universal.Helper.DateTimeSpanConverter.ConvertToDateTime(this.Model.ThirdVitalStartTime))
                .Register(this);

            PropertyObserverFactory.CreateStatic(this.Model, () => this.Model.ThirdVitalEndTime,
                ignore =>
                    this.ThirdVitalEndTime =
                        Selsatia.Sollemex.Universal.Helper.DateTimeSpanConverter.ConvertToDateTime(this.Model.ThirdVitalEndTime))
                .Register(this);

            PropertyObserverFactory.CreateStatic(this.Model, () => this.Model.FwdToOtherSaLoudnessType,
                    ignore => this.HandleAlarmForwardingChanged())
                .Register(this);

            PropertyObserverFactory.CreateStatic(this.Model, () => this.Model.FireAlarmPinCode,
                    ignore => this.FireAlarmPin = this.Model.FireAlarmPinCode)
                .Register(this);

            PropertyObserverFactory.CreateStatic(this.Model, () => this.Model.PanicAlarmPinCode,
                    ignore => this.PanicAlarmPin = this.Model.PanicAlarmPinCode)
                .Register(this);

            PropertyObserverFactory.CreateStatic(this.Model, () => this.Model.MedicalAlarmPinCode,
                    ignore => this.MedicalAlarmPin = this.Model.MedicalAlarmPinCode)
                .Register(this);

            PropertyObserverFactory.CreateStatic(this.Model, () => this.Model.VitalAlarmPinCode,
                    ignore => this.VitalAlarmPin = this.Model.VitalAlarmPinCode)
                .Register(this);
        }

        /// <summary>
        /// The arrays are changed in place, so the property keeps the same reference. The explicit
        /// RaisePropertyChanged is what makes the view read it again. An association name outside
        /// the four changes nothing. The index must lie within 0 to 4, or the array write throws.
        /// </summary>
        private void SetAssociationProperty(QualifiedName qname, int index, bool value)
        {
            if (qname == QualifiedName.FireAlarmSecurityAreas)
            {
                this.SecurityAreaFireAlarm[index] = value;
                this.RaisePropertyChanged(() => this.SecurityAreaFireAlarm, this.RaisePropertyChanged);
            }
            else if (qname == QualifiedName.PanicAlarmSecurityAreas)
            {
                this.SecurityAreaPanicAlarm[index] = value;
                this.RaisePropertyChanged(() => this.SecurityAreaPanicAlarm, this.RaisePropertyChanged);
            }
            else if (qname == QualifiedName.VitalAlarmSecurityAreas)
            {
                this.SecurityAreaVitalAlarm[index] = value;
                this.RaisePropertyChanged(() => this.SecurityAreaVitalAlarm, this.RaisePropertyChanged);
            }
            else if (qname == QualifiedName.MedicalAlarmSecurityAreas)
            {
                this.SecurityAreaMedicalAlarm[index] = value;
                this.RaisePropertyChanged(() => this.SecurityAreaMedicalAlarm, this.RaisePropertyChanged);
            }
        }

        /// <summary>
        /// Takes the first physical device with SystemType Alarm and its first
        /// IAlarmSystemSubDeviceModel; if either is missing, nothing is loaded. The sub-device is
        /// cast to IAlarmSystemDeviceSetting, so it must implement that interface, or the cast
        /// throws.
        /// </summary>
        private void Initialize()
        {
            var alarmSystem = this.allDevicesCollectionProvider.GetPhysicalDeviceBy(dm =>
                dm.SystemType == SystemTypeEnum.Alarm);

            if (alarmSystem != null)
            {
                var alarmSystemSubDevice =
                    this.allDevicesCollectionProvider.GetSubDevices<IAlarmSystemSubDeviceModel>(alarmSystem)
                        .FirstOrDefault();

                if (alarmSystemSubDevice != null)
                {
                    // Model must be assigned first, because every load step below reads it.
                    this.Model = (IAlarmSystemDeviceSetting)alarmSystemSubDevice;

                    // Durations loaded here go through the validating setters, so an out-of-range
                    // stored value shows an error at once. Later model changes go through the
                    // Update methods instead.
                    this.AlertingOutDoorSireneAcousticSignalDuration =
                        this.Model.AlertingOutDoorSireneAcousticSignalDuration;

                    this.AlertingOutDoorSireneOpticalSignalDuration =
                        this.Model.AlertingOutDoorSireneOpticalSignalDuration;

                    this.AlertingInDoorSireneAcousticSignalDuration =
                        this.Model.AlertingInDoorSireneAcousticSignalDuration;

                    this.FirstVitalStartTime = Selsatia.Sollemex.Universal.Helper.DateTimeSpanConverter.ConvertToDateTime(this.Model.FirstVitalStartTime);
                    this.FirstVitalEndTime = Selsatia.Sollemex.Universal.Helper.DateTimeSpanConverter.ConvertToDateTime(this.Model.FirstVitalEndTime);
                    this.SecondVitalStartTime = Selsatia.Sollemex.Universal.Helper.DateTimeSpanConverter.ConvertToDateTime(this.Model.SecondVitalStartTime);
                    this.SecondVitalEndTime = Selsatia.Sollemex.Universal.Helper.DateTimeSpanConverter.ConvertToDateTime(this.Model.SecondVitalEndTime);
                    this.ThirdVitalStartTime = Selsatia.Sollemex.Universal.Helper.DateTimeSpanConverter.ConvertToDateTime(this.Model.ThirdVitalStartTime);
                    this.ThirdVitalEndTime = Selsatia.Sollemex.Universal.Helper.DateTimeSpanConverter.ConvertToDateTime(this.Model.ThirdVitalEndTime);

                    // Sets the two forwarding checkboxes from the loaded loudness type before the
                    // observers take over.
                    this.HandleAlarmForwardingChanged();

                    this.LoadAlarmPinsFromModel();
                    this.LoadSecurityAreas();
                    this.CreatePropertyObservers();

                    // For each alarm type, observes the associated-area collection when the zone
                    // service returns one, so additions and removals update the matching checkbox
                    // array.
                    foreach (var alarmType in AlarmTypes)
                    {
                        var securityAreas =
                            this.zoneService.GetAssociatedZonesByName<ISecurityAreaModel>(this.Model, alarmType);

                        if (securityAreas != null)
                        {
                            new CollectionObserverFactory().Observe(securityAreas)
                                .OnChangeDo(args => this.UpdateAssociatedSecurityAreas(args, alarmType))
                                .Register(this);
                        }

                        // Recomputes the checkboxes of all four alarm types from the zone service
                        // on each pass of this loop.
                        this.InitializeAssociatedSecurityAreas();
                    }
                }
            }
        }

        /// <summary>
        /// Requires a non-null Model; each caller checks it first. Each assignment runs PIN
        /// validation, so a stored PIN that is not three digits, or that equals another PIN, shows
        /// an error right after loading.
        /// </summary>
        private void LoadAlarmPinsFromModel()
        {
            this.FireAlarmPin = this.Model.FireAlarmPinCode;
            this.PanicAlarmPin = this.Model.PanicAlarmPinCode;
            this.MedicalAlarmPin = this.Model.MedicalAlarmPinCode;
            this.VitalAlarmPin = this.Model.VitalAlarmPinCode;
        }

        private void InitializeAssociatedSecurityAreas()
        {
            foreach (var alarmType in AlarmTypes)
            {
                // Covers SmartIndex 1 to 4. A checkbox becomes true when the zone service finds an
                // associated area whose SmartIndex, parsed with XmlConvert.ToInt16, equals i.
                // Example: a Vital association to an area with SmartIndex "3" sets
                // SecurityAreaVitalAlarm[3] to true.
                for (var i = 1; i < 5; i++)
                {
                    // Copies the loop variable so that the predicate captures a fixed value for
                    // this query.
                    int smartIndex = i;
                    var zone = this.zoneService.GetAssociatedZonesByName<ISecurityAreaModel>(this.Model, alarmType,
                        sa => System.Xml.XmlConvert.ToInt16(sa.SmartIndex) == smartIndex);

                    this.SetAssociationProperty(alarmType, i, zone != null);
                }
            }
        }

        /// <summary>
        /// Looks up one zone for each UiType, covering the main area and areas 2 to 4, and exposes
        /// them as the selectable security areas.
        /// </summary>
        private void LoadSecurityAreas()
        {
            this.MainSecurityArea = this.zoneService.GetZoneBy<ISecurityAreaModel>(sa =>
                sa.UiType.Equals(UiTypeEnum.MainSecurityArea));
            this.SecurityArea2 = this.zoneService.GetZoneBy<ISecurityAreaModel>(sa =>
                sa.UiType.Equals(UiTypeEnum.SecurityArea2));
            this.SecurityArea3 = this.zoneService.GetZoneBy<ISecurityAreaModel>(sa =>
                sa.UiType.Equals(UiTypeEnum.SecurityArea3));
            this.SecurityArea4 = this.zoneService.GetZoneBy<ISecurityAreaModel>(sa =>
                sa.UiType.Equals(UiTypeEnum.SecurityArea4));
        }

        /// <summary>
        /// Resets navigation history, then runs the three-step navigation that
        /// CreateNavigationRequest builds for RemoteAlarmListView.
        /// </summary>
        private void OpenRemoteAlarmConfiguration()
        {
            this.navigationHistory.ResetHistory(false);
            this.navigationRequestPerformer.PerformNavigation(this.CreateNavigationRequest("RemoteAlarmListView"));
        }

        private void Save(object ignored)
        {
            // There is nothing to save until Initialize has found an alarm device.
            if (this.Model == null)
            {
                return;
            }

            using (var repository = this.repositoryFactory.CreateRepository())
            {
                // Each duration is copied only when it has no validation error. An invalid entry
                // leaves the Model's value as it was, while the view keeps showing the invalid
                // one.
                if (!this.ErrorsContainer.GetErrors(() => this.AlertingInDoorSireneAcousticSignalDuration).Any())
                {
                    this.Model.AlertingInDoorSireneAcousticSignalDuration =
                        this.alertingInDoorSireneAcousticSignalDuration;
                }

                if (!this.ErrorsContainer.GetErrors(() => this.AlertingOutDoorSireneAcousticSignalDuration).Any())
                {
                    this.Model.AlertingOutDoorSireneAcousticSignalDuration =
                        this.alertingOutDoorSireneAcousticSignalDuration;
                }

                if (!this.ErrorsContainer.GetErrors(() => this.AlertingOutDoorSireneOpticalSignalDuration).Any())
                {
                    this.Model.AlertingOutDoorSireneOpticalSignalDuration =
                        this.alertingOutDoorSireneOpticalSignalDuration;
                }

                // The vital windows are not validated and are always written back, converted from
                // DateTime to TimeSpan.
                this.Model.FirstVitalStartTime = Selsatia.Sollemex.Universal.Helper.DateTimeSpanConverter.ConvertToTimeSpan(this.FirstVitalStartTime);
                this.Model.FirstVitalEndTime = Selsatia.Sollemex.Universal.Helper.DateTimeSpanConverter.ConvertToTimeSpan(this.FirstVitalEndTime);
                this.Model.SecondVitalStartTime = Selsatia.Sollemex.Universal.Helper.DateTimeSpanConverter.ConvertToTimeSpan(this.SecondVitalStartTime);
                this.Model.SecondVitalEndTime = Selsatia.Sollemex.Universal.Helper.DateTimeSpanConverter.ConvertToTimeSpan(this.SecondVitalEndTime);
                this.Model.ThirdVitalStartTime = Selsatia.Sollemex.Universal.Helper.DateTimeSpanConverter.ConvertToTimeSpan(this.ThirdVitalStartTime);
                this.Model.ThirdVitalEndTime = Selsatia.Sollemex.Universal.Helper.DateTimeSpanConverter.ConvertToTimeSpan(this.ThirdVitalEndTime);

                // PINs follow the same rule as durations. A PIN with any error, such as "12" or a
                // value equal to another PIN, is not written.
                if (!this.FireAlarmPinHasErrors)
                {
                    this.Model.FireAlarmPinCode = this.FireAlarmPin;
                }

                if (!this.PanicAlarmPinHasErrors)
                {
                    this.Model.PanicAlarmPinCode = this.PanicAlarmPin;
                }

                if (!this.MedicalAlarmPinHasErrors)
                {
                    this.Model.MedicalAlarmPinCode = this.MedicalAlarmPin;
                }

                if (!this.VitalAlarmPinHasErrors)
                {
                    this.Model.VitalAlarmPinCode = this.VitalAlarmPin;
                }

                // When forwarding is inactive, the result is None whatever OnlyAtKeypads says. Only
                // an active forwarding distinguishes Silent (only at keypads) from Loud.
                this.Model.FwdToOtherSaLoudnessType = this.AlarmForwardingActive
                    ? this.AlarmForwardingOnlyAtKeypads
                        ? TypeEventForwardingLoudnessType.Silent
                        : TypeEventForwardingLoudnessType.Loud
                    : TypeEventForwardingLoudnessType.None;

                // Marks the Model as updated and saves it under the same change-log key that
                // ChangeSecurityArea uses.
                repository.Update(this.Model);
                repository.SaveChanges("ChangeLogAlertSettingsChanged", true);
            }
        }

        /// <summary>
        /// Called when the Model changes or the tab switches. It clears errors and writes the field
        /// directly, so a model value is shown without a range check, then notifies the view.
        /// </summary>
        private void UpdateAlertingInDoorSireneAcousticSignalDuration()
        {
            this.ErrorsContainer.ClearErrors(() => this.AlertingInDoorSireneAcousticSignalDuration);

            this.alertingInDoorSireneAcousticSignalDuration = this.Model.AlertingInDoorSireneAcousticSignalDuration;
            this.RaisePropertyChanged(() => this.AlertingInDoorSireneAcousticSignalDuration, this.RaisePropertyChanged);
        }

        /// <summary>
        /// Same as the indoor variant, for the outdoor acoustic duration.
        /// </summary>
        private void UpdateAlertingOutDoorSireneAcousticSignalDuration()
        {
            this.ErrorsContainer.ClearErrors(() => this.AlertingOutDoorSireneAcousticSignalDuration);

            this.alertingOutDoorSireneAcousticSignalDuration = this.Model.AlertingOutDoorSireneAcousticSignalDuration;
            this.RaisePropertyChanged(() => this.AlertingOutDoorSireneAcousticSignalDuration, this.RaisePropertyChanged);
        }

        /// <summary>
        /// Same as the indoor variant, for the outdoor optical duration.
        /// </summary>
        private void UpdateAlertingOutDoorSireneOpticalSignalDuration()
        {
            this.ErrorsContainer.ClearErrors(() => this.AlertingOutDoorSireneOpticalSignalDuration);

            this.alertingOutDoorSireneOpticalSignalDuration = this.Model.AlertingOutDoorSireneOpticalSignalDuration;
            this.RaisePropertyChanged(() => this.AlertingOutDoorSireneOpticalSignalDuration, this.RaisePropertyChanged);
        }

        /// <summary>
        /// Keeps one checkbox array in step with one associated-area collection. Add sets the slot
        /// of each new area, chosen by its parsed SmartIndex, to true, and Remove sets it to false.
        /// Reset clears slots 1 to 4. Replace and Move have no case and change nothing.
        /// </summary>
        private void UpdateAssociatedSecurityAreas(NotifyCollectionChangedEventArgs args, QualifiedName alarmType)
        {
            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (var securityAreaModel in args.NewItems.OfType<ISecurityAreaModel>())
                        this.SetAssociationProperty(alarmType,
                            System.Xml.XmlConvert.ToInt16(securityAreaModel.SmartIndex), true);
                    break;

                case NotifyCollectionChangedAction.Remove:
                    foreach (var securityAreaModel in args.OldItems.OfType<ISecurityAreaModel>())
                        this.SetAssociationProperty(alarmType,
                            System.Xml.XmlConvert.ToInt16(securityAreaModel.SmartIndex), false);
                    break;

                case NotifyCollectionChangedAction.Reset:
                    for (int i = 1; i < 5; i++)
                    {
                        this.SetAssociationProperty(alarmType, i, false);
                    }

                    break;
            }
        }

        /// <summary>
        /// Builds the full error list for one PIN and replaces its stored errors. A value can
        /// collect several messages at once: one for each other PIN it equals, plus the format
        /// error. Only the edited PIN's errors change; the PIN it collides with keeps its own list
        /// until it is set again.
        /// </summary>
        private void ValidateAlarmPin(System.Linq.Expressions.Expression<System.Func<string>> pinProperty, string value)
        {
            IList<string> errors = new List<string>();

            if (EqualsOtherManualAlarm(pinProperty, value, () => this.FireAlarmPin))
            {
                errors.Add(Selsatia.Sollemex.Resources.Resources.AlarmPinAlreadyUsedByFireAlarm);
            }

            if (EqualsOtherManualAlarm(pinProperty, value, () => this.PanicAlarmPin))
            {
                errors.Add(Selsatia.Sollemex.Resources.Resources.AlarmPinAlreadyUsedByPanicAlarm);
            }

            if (EqualsOtherManualAlarm(pinProperty, value, () => this.VitalAlarmPin))
            {
                errors.Add(Selsatia.Sollemex.Resources.Resources.AlarmPinAlreadyUsedByVitalAlarm);
            }

            if (EqualsOtherManualAlarm(pinProperty, value, () => this.MedicalAlarmPin))
            {
                errors.Add(Selsatia.Sollemex.Resources.Resources.AlarmPinAlreadyUsedByMedicalAlarm);
            }

            // A valid PIN is exactly three digits. null fails the first test, so All is never
            // called on it. An empty string passes All but fails the length check, and "12a" and
            // "1234" fail too. char.IsDigit accepts any Unicode decimal digit, not only 0 to 9.
            if (value == null || !value.All(char.IsDigit) || value.Length != 3)
            {
                errors.Add(Selsatia.Sollemex.Resources.Resources.AlarmPinIsNotValid);
            }

            this.ErrorsContainer.SetErrors(pinProperty, errors);
        }

        /// <summary>
        /// Clears the property's errors, then sets them again, leaving an empty list when the value
        /// lies between from and to inclusive. Example with 1 and 30: 0 and 31 fail, while 1 and 30
        /// pass.
        /// </summary>
        private void ValidateAlertDuration(int value, int from, int to,
            System.Linq.Expressions.Expression<System.Func<int>> propertyExpression)
        {
            IList<string> errors = new List<string>();
            this.ErrorsContainer.ClearErrors(propertyExpression);

            if (value < from || value > to)
            {
                errors.Add(Selsatia.Sollemex.Resources.Resources.ValueInvalid);
            }

            this.ErrorsContainer.SetErrors(propertyExpression, errors);
        }

        /// <summary>
        /// Derives the two checkboxes from the model. None means inactive, Silent means
        /// active with keypads only, and any other value means active for all.
        /// </summary>
        private void HandleAlarmForwardingChanged()
        {
            // Inverse of the mapping in Save, so values round-trip. Silent checks both boxes and
            // saves back as Silent. Loud, or any value other than None and Silent, checks only
            // Active and saves back as Loud. None clears both boxes.
            this.AlarmForwardingActive = !this.Model.FwdToOtherSaLoudnessType.Equals(TypeEventForwardingLoudnessType.None);
            this.AlarmForwardingOnlyAtKeypads =
                this.Model.FwdToOtherSaLoudnessType.Equals(TypeEventForwardingLoudnessType.Silent);
        }
    }
}
