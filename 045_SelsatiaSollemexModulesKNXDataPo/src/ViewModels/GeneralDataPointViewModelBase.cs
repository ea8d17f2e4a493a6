/*
 * Abstract base view model that edits one KNX datapoint model in a WPF user interface. It mirrors
 * model values such as names, default value setup, KNX type, read and write group addresses and
 * operation flags through property observers set up in the constructor. It validates the datapoint
 * name into a per-property error dictionary, which it exposes through GetErrors, HasErrors and
 * ErrorsChanged. It saves changes through a repository that is created for each operation. Group
 * addresses are ushort values in the model and styled strings here: Refresh methods convert model
 * to text, and the setters parse text back through TrySetNewGroupAddress. Subclasses supply
 * InputOutputName, the feature key and SaveCommand, which must be set before SelectedKnxDptString
 * is assigned or a drop is executed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DragDrop;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.TypeConverter;
using Selsatia.Sollemex.Core.Ui.DataPoints;
using Selsatia.Sollemex.Core.Ui.Interfaces.DataPoints;
using Selsatia.Sollemex.Core.Ui.Interfaces.ViewModel;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Package;
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using Selsatia.Sollemex.Modules.KNXDataPoint.Model;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Universal.Parser;
using log4net;
using Prism.Events;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.ViewModels
{
    public abstract class GeneralDataPointViewModelBase<T> : ViewModelBase, IDataPointViewModel
        where T : class, IDataPointModel
    {
        /// <summary>
        /// Static field of a generic class, so each closed type gets its own logger; it is written
        /// only when the feature service is missing.
        /// </summary>
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(GeneralDataPointViewModelBase<T>));
        private readonly IEntityAddressingScheme entityAddressingScheme;
        /// <summary>
        /// Builds the localization view model for a model; InitDataPointLocalization calls it again
        /// whenever the urn, value type or KNX type changes.
        /// </summary>
        private readonly Func<IDataPointModel, IDataPointLocalizationViewModel> createDataPointLocalizationViewModel;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IAsyncResultNotifier resultNotifier;
        private readonly IFeatureService featureService;
        private readonly IUiDatapointValueConverter datapointValueConverter;
        private readonly IDataPointPropertiesValidator validator;
        private readonly IDataPointProducer dataPointProducer;
        private readonly IGroupAddressStyleService groupAddressStyleService;
        /// <summary>
        /// Maps a property name to its messages, with errors placed first and warnings last; an
        /// entry is removed once its list is empty, so HasErrors is simply the entry count.
        /// </summary>
        private readonly Dictionary<string, List<string>> errors = new Dictionary<string, List<string>>();

        /// <summary>
        /// Cache for Urn, filled on first read; a null or empty value is computed again on the next
        /// read.
        /// </summary>
        private string urn;
        /// <summary>
        /// Looks up the parent device on first read; the setter of PhysicalDeviceModel replaces it
        /// with a fixed value.
        /// </summary>
        private Lazy<IPhysicalDeviceModel> deviceModel;
        /// <summary>
        /// Recreated by InitFeatureValues each time the device firmware version changes, so the
        /// feature check runs again on the next read.
        /// </summary>
        private Lazy<bool> showPersistDataPointValue;
        /// <summary>
        /// Set only when ShowPersistDataPointValue is first read; GetAwaiter waits on it.
        /// </summary>
        private Task task;
        /// <summary>
        /// Styled text of the model's group addresses, written by the Refresh methods whenever the
        /// model address changes.
        /// </summary>
        private string writeGroupAddressStyledValue;
        private string readGroupAddressStyledValue;

        public abstract string InputOutputName { get; }

        /// <summary>
        /// Feature key that is sent to the feature service to decide ShowPersistDataPointValue.
        /// </summary>
        protected abstract FeatureEnum DataPointsCanPersistValueFeatureKey { get; }

        protected GeneralDataPointViewModelBase(
            IRepositoryFactory repositoryFactory,
            IDataPointPropertiesValidator validator,
            T model,
            IEntityAddressingScheme entityAddressingScheme,
            Func<IDataPointModel, IDataPointLocalizationViewModel> dataPointLocalizationViewModelCreator,
            IEventAggregator eventAggregator,
            IAsyncResultNotifier resultNotifier,
            IFeatureService featureService,
            IKnx2GdsTypeMapper knx2GdsTypeMapper,
            IDataPointProducer dataPointProducer,
            IGroupAddressStyleService groupAddressStyleService)
        {
            ListenerGroupAddresses = new ObservableCollection<IGroupAddressStyleObserver>();
            this.dataPointProducer = dataPointProducer;
            this.groupAddressStyleService = groupAddressStyleService;
            Knx2GdsTypeMapper = knx2GdsTypeMapper;
            createDataPointLocalizationViewModel = dataPointLocalizationViewModelCreator;
            this.resultNotifier = resultNotifier;
            this.featureService = featureService;

            Model = model;
            // The repository exists only inside the lambda and is disposed after the single parent
            // lookup; a null factory or repository makes the device null.
            deviceModel = new Lazy<IPhysicalDeviceModel>(() =>
            {
                using (var repository = repositoryFactory?.CreateRepository())
                {
                    return repository?.GetParent<IPhysicalDeviceModel>(model);
                }
            });

            this.validator = validator;
            this.entityAddressingScheme = entityAddressingScheme;
            this.repositoryFactory = repositoryFactory;
            // Builds the localization now, and the next two observers rebuild it when the value
            // type or urn of the model changes.
            InitDataPointLocalization();
            Observer.Add(PropertyObserverFactory.CreateStatic(Model, () => Model.ValueTypeUrn, delegate { InitDataPointLocalization(); }));
            Observer.Add(PropertyObserverFactory.CreateStatic(Model, () => Model.Urn, delegate { InitDataPointLocalization(); }));
            // Runs name validation again when the model's entity name changes from outside this
            // view model.
            Observer.Add(PropertyObserverFactory.CreateStatic(model, () => Model.EntityName, delegate { GetNameError(() => DataPointName); }));
            Observer.Add(PropertyObserverFactory.CreateStatic(model, () => Model.LogicalName, delegate { RaisePropertyChanged(() => LogicalName); }));
            // With initAction set, the handler also runs once at registration, so bindings read
            // the current value right away.
            Observer.Add(PropertyObserverFactory.CreateStatic(model, () => Model.DefaultValueInit, delegate { RaisePropertyChanged(() => DefaultValueInit); }, initAction: true));
            // Setting DataPointName here also runs name validation for the first time.
            DataPointName = Model.EntityName;
            LogicalName = Model.LogicalName;
            EventAggregatorInstance = eventAggregator;
            datapointValueConverter = new UiDatapointValueConverter();

            // Reading PhysicalDeviceModel here forces the lazy device lookup during construction;
            // a firmware change rebuilds the feature flag for that device.
            Observer.Add(PropertyObserverFactory.CreateStatic(PhysicalDeviceModel, () => PhysicalDeviceModel.FirmwareVersion, InitFeatureValues));
            InitFeatureValues(PhysicalDeviceModel);
            
            // Choices for KNX type selection; an empty list is used when the mapper or its map is
            // null.
            KnxDatapointStrings = Knx2GdsTypeMapper?.GetAllKnxDatapointsFromMap()?.Select(i => i.DataTypeKnxString).ToList() ?? new List<string>();
            // A change of the model's KNX type re-raises SelectedKnxDptString, whose getter maps
            // the type again.
            PropertyObserverFactory.CreateStatic(Model, () => Model.DataTypeKnx, UpdateSelectedKnxDataPointType)
                .Register(this);
            // first execution=true, otherwise the value is not updated after datapoint creation
            PropertyObserverFactory.CreateStatic(Model, () => Model.ReadGroupAddress, _ => RefreshReadGroupAddressDisplay(), true)
                .Register(this);
            PropertyObserverFactory.CreateStatic(Model, () => Model.WriteGroupAddress, _ => RefreshWriteGroupAddressDisplay(), true)
                .Register(this);

            // These observers watch the flags object that the model holds at construction and
            // re-raise OperationFlags, so bindings read Read, Write and Event again.
            PropertyObserverFactory.CreateStatic(Model.OperationFlags, () => Model.OperationFlags.Read, _ => RaisePropertyChanged(() => OperationFlags))
                .Register(this);
            PropertyObserverFactory.CreateStatic(Model.OperationFlags, () => Model.OperationFlags.Write, _ => RaisePropertyChanged(() => OperationFlags))
                .Register(this);
            PropertyObserverFactory.CreateStatic(Model.OperationFlags, () => Model.OperationFlags.Event, _ => RaisePropertyChanged(() => OperationFlags))
                .Register(this);
        }

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        /// <summary>
        /// The setter stores the value and then validates it, with errors kept under the key
        /// "DataPointName"; the model is not updated until SaveToModel runs.
        /// </summary>
        public string DataPointName
        {
            get
            {
                return Get<string>();
            }
            set
            {
                Set(value);
                GetNameError(() => DataPointName);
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
        /// Passes straight through to the model without a local copy or validation.
        /// </summary>
        public string DefaultValue
        {
            get => Model.DefaultValue.ToString();
            set => Model.DefaultValue = value;
        }

        public bool DefaultValueEnabled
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

        /// <summary>
        /// Builds an example value, prefixed with the localized "for example" text, in the format
        /// the datapoint expects. The datapoint urn is checked first and the value type second, and
        /// Max is the fallback. For example, a Temperature datapoint gives the prefix followed by
        /// "24.0".
        /// </summary>
        public string DefaultValueHintText
        {
            get
            {
                var name = string.Empty;
                switch (Model.Urn)
                {
                    case KnownTypeIds.DataPoints.Percentage:
                    case KnownTypeIds.DataPoints.Percent:
                        name = "100.0";
                        break;

                    case KnownTypeIds.DataPoints.Degree:
                        name = "90.0";
                        break;

                    case KnownTypeIds.DataPoints.Temperature:
                        name = "24.0";
                        break;

                    case KnownTypeIds.DataPoints.Float:
                        name = "670760.96";
                        break;

                    default:
                        switch (Model.ValueTypeUrn)
                        {
                            case KnownTypeIds.Valuetypes.Date:
                            case KnownTypeIds.Valuetypes.DateTime:
                                // Date and DateTime both get a full "yyyy-MM-dd HH:mm:ss" example
                                // that takes the date from Today and the time from Now.
                                var datenow = DateTime.Today;
                                var timenow = DateTime.Now;
                                name = $"{datenow.Year:D4}-{datenow.Month:D2}-{datenow.Day:D2} {timenow.Hour:D2}:{timenow.Minute:D2}:{timenow.Second:D2}";
                                break;

                            case KnownTypeIds.Valuetypes.Time:
                                var timeOfDay = DateTime.Now.TimeOfDay;
                                name = $"{timeOfDay.Hours:D2}:{timeOfDay.Minutes:D2}:{timeOfDay.Seconds:D2}";
                                break;

                            case KnownTypeIds.Valuetypes.TimeSpan:
                                name = "3600";
                                break;

                            case KnownTypeIds.Valuetypes.String:
                                // A MaxLen above 1 picks the text example; otherwise the
                                // single-character example is used.
                                name = Model.MaxLen > 1 ? Resources.Resources.DefaultValueExampleText : Resources.Resources.DefaultValueExampleCharacter;
                                break;

                            default:
                                name = Max;
                                break;
                        }

                        break;
                }

                return $"{Resources.Resources.ForExampleAbbr} {name}";
            }
        }

        /// <summary>
        /// The getter reads the model on every call; the setter persists the change at once through
        /// SetNewDefaultValueInit.
        /// </summary>
        public string DefaultValueInit
        {
            get
            {
                return Model.DefaultValueInit;
            }

            set
            {
                SetNewDefaultValueInit(value);
            }
        }

        public string DisplayName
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

        public INotifyDataErrorHandler ErrorHandler { get; set; }

        public IEventAggregator EventAggregatorInstance { get; }

        /// <summary>
        /// Warnings are stored in the same dictionary, so a warning alone also makes this true and
        /// blocks SaveToModel.
        /// </summary>
        public bool HasErrors
        {
            get
            {
                return errors.Count > 0;
            }
        }

        public IIdObject Id => Model.Id;

        public bool IsSelected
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

        /// <summary>
        /// The first read starts the feature query described in InitFeatureValues.
        /// </summary>
        public bool ShowPersistDataPointValue => showPersistDataPointValue.Value;

        /// <summary>
        /// For string value types, the text is built from MaxAmountOfCharacters with MaxLen and the
        /// encoding name. A plain String urn with MaxLen 0 and any other string urn give an empty
        /// result. Any other value type gives the range prefix followed by "Min..Max"; for example,
        /// a Min of "0" and a Max of "100" produce the prefix and "0..100".
        /// </summary>
        public string LocalizedRange
        {
            get
            {
                var localizedRange = string.Empty;
                if (Model.ValueTypeUrn == KnownTypeIds.Valuetypes.String)
                {
                    var substringsCutString = Resources.Resources.MaxAmountOfCharacters;
                    switch (Model.Urn)
                    {
                        case KnownTypeIds.DataPoints.Iso88591:
                            localizedRange = string.Format(substringsCutString, Model.MaxLen, nameof(KnownTypeIds.DataPoints.Iso88591));
                            break;
                        case KnownTypeIds.DataPoints.Ascii:
                            localizedRange = string.Format(substringsCutString, Model.MaxLen, nameof(KnownTypeIds.DataPoints.Ascii));
                            break;
                        case KnownTypeIds.DataPoints.String:
                            if (Model.MaxLen != 0)
                            {
                                localizedRange = string.Format(substringsCutString, Model.MaxLen, string.Empty);
                            }
                            break;
                    }
                }
                else
                {
                    localizedRange = Resources.Resources.ValueRangeMinimumMaximum + " " + Min + ".." + Max;
                }

                return localizedRange;
            }
        }

        public IDataPointLocalizationViewModel DataPointLocalization { get; private set; }

        /// <summary>
        /// Converted on every read using the model's type information.
        /// </summary>
        public string Max => datapointValueConverter.ConvertToString(Model.Max, Model);

        public string Min => datapointValueConverter.ConvertToString(Model.Min, Model);

        public IDataPointModel Model { get; }

        public IOperationFlags OperationFlags => Model.OperationFlags;

        public IPhysicalDeviceModel PhysicalDeviceModel
        {
            get
            {
                return deviceModel.Value;
            }

            // Replaces only the lazy lookup; the firmware observer stays bound to the device that
            // was read during construction.
            protected set
            {
                deviceModel = new Lazy<IPhysicalDeviceModel>(() => value);
            }
        }

        public ICommand SaveCommand { get; protected set; }

        public IDragDropInfo SelectionProvider { get; set; }

        /// <summary>
        /// Asks the addressing scheme once, then serves the cached value.
        /// </summary>
        public string Urn
        {
            get
            {
                if (string.IsNullOrEmpty(urn))
                {
                    urn = entityAddressingScheme.GetUrn(Model);
                }

                return urn;
            }
        }

        public string AutomationId => Model.LogicalName; 

        public ICollection<string> KnxDatapointStrings { get; }

        public IKnx2GdsTypeMapper Knx2GdsTypeMapper { get; }

        /// <summary>
        /// The getter maps the model's KNX type to its string and returns null when it has no
        /// mapping. The setter changes the model type only for a known string, but it always runs
        /// SaveCommand, raises the property and rebuilds the localization.
        /// </summary>
        public string SelectedKnxDptString
        {
            get => Knx2GdsTypeMapper.GetDatapointTypeByKnxDpt(Model.DataTypeKnx)?.DataTypeKnxString;
            set
            {
                var mappedType = Knx2GdsTypeMapper.GetDatapointTypeByKnxString(value);
                if (mappedType != null)
                {
                    dataPointProducer.UpdateDataPointByType(Model, mappedType);
                }
                SaveCommand.Execute(null);
                RaisePropertyChanged(() => SelectedKnxDptString);
                InitDataPointLocalization();
            }
        }

        public ObservableCollection<IGroupAddressStyleObserver> ListenerGroupAddresses { get; set; }

        /// <summary>
        /// The backing field is not written here: parsing sets the model address, and the
        /// WriteGroupAddress observer then refreshes the styled text. Text that is unchanged or
        /// fails to parse leaves everything as it was.
        /// </summary>
        public string WriteGroupAddressStyledValue
        {
            get => writeGroupAddressStyledValue;
            set
            {
                if (writeGroupAddressStyledValue != value && TrySetNewGroupAddress(value, SetWriteGroupAddressAndFlags))
                {
                    RaisePropertyChanged(() => WriteGroupAddressStyledValue);
                }
            }
        }

        /// <summary>
        /// Works like WriteGroupAddressStyledValue, but for the read address.
        /// </summary>
        public string ReadGroupAddressStyledValue
        {
            get => readGroupAddressStyledValue;
            set
            {
                if (readGroupAddressStyledValue != value && TrySetNewGroupAddress(value, SetReadGroupAddressAndFlags))
                {
                    RaisePropertyChanged(() => ReadGroupAddressStyledValue);
                }
            }
        }

        /// <summary>
        /// Observers added here are disposed and cleared in Dispose.
        /// </summary>
        protected IList<IDisposable> Observer => Disposables;

        /// <summary>
        /// Makes the view model awaitable by waiting on the feature query task.
        /// </summary>
        public TaskAwaiter GetAwaiter() => task.GetAwaiter();

        /// <summary>
        /// Returns null when the model is not a TModel.
        /// </summary>
        public TModel GetModel<TModel>()
            where TModel : class
        {
            return this.Model as TModel;
        }

        /// <summary>
        /// Errors are inserted at index 0 and warnings are appended; for example, adding error E,
        /// then warning W, then error F gives [F, E, W]. A message that is already present is
        /// ignored and raises no event.
        /// </summary>
        public void AddError(string propertyName, string error, bool isWarning)
        {
            if (!errors.ContainsKey(propertyName))
            {
                errors[propertyName] = new List<string>();
            }

            if (!errors[propertyName].Contains(error))
            {
                if (isWarning)
                {
                    errors[propertyName].Add(error);
                }
                else
                {
                    errors[propertyName].Insert(0, error);
                }

                RaiseErrorsChanged(propertyName);
            }
        }

        /// <summary>
        /// Returns false and warns the user when the Write flag is not set; resultNotifier may be
        /// null, in which case nothing is shown.
        /// </summary>
        public bool CheckWriteAccessAndNotify()
        {
            if (OperationFlags.Write == false)
            {
                resultNotifier?.Notify(GetWriteFlagMissingMessage(), InfoMessageEventLevel.Warning);
                return false;
            }

            return true;
        }

        public ITransferObject CreateTransferObject()
        {
            // Uses the runtime subclass name, not the name of this base class.
            return new SerializedServiceObject(Id, GetType().Name);
        }

        /// <summary>
        /// Calls the base Dispose first, then disposes the observers and the localization view
        /// model.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            foreach (var disposable in Observer)
            {
                disposable.Dispose();
            }

            Observer.Clear();

            if (DataPointLocalization != null)
            {
                DataPointLocalization.Dispose();
                DataPointLocalization = null;
            }
        }

        /// <summary>
        /// Returns null for an empty or unknown name; otherwise returns the stored list itself
        /// rather than a copy.
        /// </summary>
        public IEnumerable GetErrors(string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName)
                || !errors.ContainsKey(propertyName))
            {
                return null;
            }

            return errors[propertyName];
        }

        /// <summary>
        /// An empty filter matches every datapoint. Otherwise the display name is tested without
        /// regard to case, and then the subclass-specific checks run.
        /// </summary>
        public bool MatchesAdvanced(string filterString)
        {
            if (string.IsNullOrEmpty(filterString))
            {
                return true;
            }

            if (DisplayName?.IndexOf(filterString, StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return true;
            }

            return MatchesSpecific(filterString);
        }

        /// <summary>
        /// Removing the last message also removes the key, so HasErrors can become false again.
        /// Nothing is raised when the message is absent.
        /// </summary>
        public void RemoveError(string propertyName, string error)
        {
            if (errors.ContainsKey(propertyName)
                && errors[propertyName].Contains(error))
            {
                errors[propertyName].Remove(error);
                if (errors[propertyName].Count == 0)
                {
                    errors.Remove(propertyName);
                }

                RaiseErrorsChanged(propertyName);
            }
        }

        #region Edit

        /// <summary>
        /// Empty edit hooks for subclasses to override.
        /// </summary>
        public virtual void BeginEdit()
        {
        }

        public virtual void EndEdit()
        {
        }

        public virtual void CancelEdit()
        {
        }

        #endregion Edit

        #region DragDrop

        public void ExecutePropertyInfoDrop(ITransferObject transferObject, string propertyInfo)
        {
            // Ignores drops that are not serialized entities, and any drop on a template view
            // model.
            if (!(transferObject is ISerializedEntity serializedEntity) || this is IDataPointViewModelTemplate)
            {
                return;
            }

            // The repository stays open through the lookup, the type update and the save.
            using (var repo = repositoryFactory.CreateRepository())
            {
                // Only dragged group address view models are handled; propertyInfo chooses whether
                // the read or the write address is set.
                if (serializedEntity.SourceType == "GroupAddressInformationViewModel")
                {
                    var res = repo.GetById<IGroupAddressInformationModel>(serializedEntity.Id);
                    if (res == null)
                    {
                        return;
                    }

                    if (propertyInfo == "dropInfoWriteGa")
                    {
                        TrySetNewGroupAddress(res.Value, SetWriteGroupAddressAndFlags);
                    }

                    if (propertyInfo == "dropInfoReadGa")
                    {
                        TrySetNewGroupAddress(res.Value, SetReadGroupAddressAndFlags);
                    }

                    // When the datapoint has no mapped KNX type yet, the producer derives one from
                    // the dropped address information.
                    if (string.IsNullOrEmpty(SelectedKnxDptString))
                    {
                        dataPointProducer.UpdateDataPointByAddressInformation(Model, res);
                    }

                    // Runs even when the address failed to parse.
                    SaveCommand.Execute(null);
                }
            }
        }

        #endregion

        /// <summary>
        /// Parses the string form of the value; on failure setValue is never called and the model
        /// stays unchanged.
        /// </summary>
        protected virtual bool TrySetNewGroupAddress(object newValue, Action<ushort> setValue)
        {
            if (GroupAddressValue.TryParse(newValue.ToString(), out var result))
            {
                setValue(result.Address);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Clears both name messages first, so repeated validation does not stack them. A blank
        /// name and a duplicate name can both be reported at once. The key comes from the
        /// expression, such as "DataPointName".
        /// </summary>
        protected void GetNameError(Expression<Func<object>> nameExpression)
        {
            var nameId = nameExpression.GetExpressionMemberName();
            var name = DataPointName;
            RemoveError(nameId, Resources.Resources.DuplicatedDataPointName);
            RemoveError(nameId, Resources.Resources.EmptyDataPointName);

            if (string.IsNullOrWhiteSpace(DataPointName))
            {
                AddError(nameId, Resources.Resources.EmptyDataPointName, false);
            }

            if (validator?.DataPointNameAlreadyExists(Model, name) ?? false)
            {
                AddError(nameId, Resources.Resources.DuplicatedDataPointName, false);
            }
        }

        protected void InitDataPointLocalization()
        {
            // Becomes null when no creator was supplied.
            DataPointLocalization = createDataPointLocalizationViewModel?.Invoke(Model);
            RaisePropertyChanged(() => DataPointLocalization);
        }

        protected virtual string GetWriteFlagMissingMessage()
        {
            return Resources.Resources.DataPointIsNotWritable;
        }

        protected void RaiseErrorsChanged(string propertyName)
        {
            // Raises the event through the dispatcher at Normal priority, not directly on the
            // calling thread.
            Dispatch.Action(() => ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName)), DispatcherPriority.Normal);
        }

        // Checks if the filter string matches the KNX type, the type name or one of the group addresses.
        // A group address may be followed by further text, which then has to appear in the display name.
        protected virtual bool MatchesSpecific(string filterString)
        {
            if (SelectedKnxDptString?.IndexOf(filterString, StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return true;
            }

            if (DataPointLocalization.TypeName?.IndexOf(filterString, StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return true;
            }
            var matchesSpecific = false;
            // The regex splits the filter into address parts and trailing text. For example, if
            // first is "1", second is "2", third is empty and rest is "Hall", the search address
            // becomes "1/2", and a match also requires "Hall" in the display name.
            var match = GroupAddressInformationModel.GroupAddressRegex.Match(filterString);
            if (match.Success)
            {
                var firstGroup = match.Groups["first"].Value;
                var secondGroup = match.Groups["second"].Value;
                var thirdGroup = match.Groups["third"].Value;
                var restGroup = match.Groups["rest"].Value;
                var searchGroupAddress = firstGroup;
                if (!string.IsNullOrEmpty(secondGroup))
                {
                    searchGroupAddress += $"/{secondGroup}";
                    if (!string.IsNullOrEmpty(thirdGroup))
                    {
                        searchGroupAddress += $"/{thirdGroup}";
                    }
                }

                // Uses a substring test, so "1/2" also matches addresses such as "1/2/3".
                matchesSpecific |= ReadGroupAddressStyledValue?.Contains(searchGroupAddress) ?? false;
                matchesSpecific |= WriteGroupAddressStyledValue?.Contains(searchGroupAddress) ?? false;
                matchesSpecific |= ListenerGroupAddresses.Any(listenerGroupAddress =>
                        listenerGroupAddress.StyledValue.Contains(searchGroupAddress));
                if (matchesSpecific)
                {
                    return string.IsNullOrEmpty(restGroup) || DisplayName?.IndexOf(restGroup, StringComparison.InvariantCultureIgnoreCase) >= 0;
                }
            }

            return false;
        }

        /// <summary>
        /// event handler for changes in the ReadGroupAddress.
        /// </summary>
        protected void RefreshReadGroupAddressDisplay()
        {
            string old = readGroupAddressStyledValue;
            // A null style service gives a null styled value; the event is raised only when the
            // text actually changes.
            readGroupAddressStyledValue = ConvertToStyledGroupAddress(Model.ReadGroupAddress);

            if (old != readGroupAddressStyledValue)
            {
                RaisePropertyChanged(() => ReadGroupAddressStyledValue);
            }
        }

        /// <summary>
        /// event handler for changes in the WriteGroupAddress.
        /// </summary>
        protected void RefreshWriteGroupAddressDisplay()
        {
            string old = writeGroupAddressStyledValue;
            // Works like RefreshReadGroupAddressDisplay, but for the write address.
            writeGroupAddressStyledValue = ConvertToStyledGroupAddress(Model.WriteGroupAddress);

            if (old != writeGroupAddressStyledValue)
            {
                RaisePropertyChanged(() => WriteGroupAddressStyledValue);
            }
        }

        /// <summary>
        /// The base version only stores the address; overrides may do more.
        /// </summary>
        protected virtual void SetWriteGroupAddressAndFlags(ushort value)
        {
            Model.WriteGroupAddress = value;
        }

        protected virtual void SetReadGroupAddressAndFlags(ushort value)
        {
            Model.ReadGroupAddress = value;
        }

        /// <summary>
        /// Does nothing while any error or warning exists or while LogicalName is empty; otherwise
        /// it copies both names to the model and saves them in a short-lived repository.
        /// </summary>
        protected void SaveToModel()
        {
            if (!HasErrors && !string.IsNullOrEmpty(LogicalName))
            {
                Model.EntityName = DataPointName;
                Model.LogicalName = LogicalName;
                using (var repository = repositoryFactory.CreateRepository())
                {
                    repository.UpdateAndSave(Model);
                }
            }
        }

        private string ConvertToStyledGroupAddress(ushort value)
        {
            // Returns null when no style service was supplied.
            return groupAddressStyleService?.GetStyledGroupAddress(value);
        }

        /// <summary>
        /// Walks up the parent chain and returns the first IChannelModel. It stops with null when
        /// the chain reaches a non-IGdsObject or ends, or when the factory is null.
        /// </summary>
        protected IChannelModel GetParentChannel(IServiceObject child)
        {
            using (var repo = repositoryFactory?.CreateRepository())
            {
              var parent = repo?.GetParent<IServiceObject>(child);
              while (parent != null)
              {
                if (!(parent is IGdsObject))
                {
                    break;
                }

                if (parent is IChannelModel)
                {
                    return parent as IChannelModel;
                }

                parent = repo.GetParent<IServiceObject>(parent);
              }
            }

            return null;
        }

        protected IIdObject[] GetParents(IServiceObject child)
        {
            // Calling ToArray runs the iterator to the end, so its repository is disposed before
            // this returns.
            return GetParentsInternal(child).ToArray();
        }

        /// <summary>
        /// An iterator, so the repository is opened on the first MoveNext and disposed when
        /// enumeration ends. Ids are returned nearest parent first, up to the first object that is
        /// not an IGdsObject.
        /// </summary>
        private IEnumerable<IIdObject> GetParentsInternal(IServiceObject child)
        {
            using (var repo = repositoryFactory?.CreateRepository())
            {
                var parent = repo?.GetParent<IServiceObject>(child);
                while (parent != null)
                {
                    if (!(parent is IGdsObject))
                    {
                        yield break;
                    }

                    yield return parent.Id;
                    parent = repo.GetParent<IServiceObject>(parent);
                }
            }
        }

        private void SetNewDefaultValueInit(string value)
        {
            // Null or unchanged values are ignored; the model is changed before the repository is
            // opened.
            if ((value != null) && (value != Model.DefaultValueInit))
            {
                Model.DefaultValueInit = value;

                using (var repository = repositoryFactory.CreateRepository())
                {
                    LocalizationElement confirmationText;

                    // Chooses the change-log text: "none" and "readonstart" have their own texts,
                    // and every other value uses the default-value text.
                    if (Model.DefaultValueInit == "none")
                    {
                        confirmationText = new LocalizationElement(
                            Resources.Resources.DefaultValueInitNone, false);
                    }
                    else if (Model.DefaultValueInit == "readonstart")
                    {
                        confirmationText = new LocalizationElement(
                            Resources.Resources.DefaultValueInitReadOnStart, false);
                    }
                    else
                    {
                        confirmationText = new LocalizationElement(
                            Resources.Resources.DefaultValueInitDefaultValue, false);
                    }

                    repository.Update(Model);
                    // The change is saved with a change-log key, the datapoint name and the chosen
                    // confirmation text.
                    repository.SaveChanges("ChangeLogDefaultValueInit",
                        new LocalizationElement(DataPointName, false),
                        confirmationText);
                }
            }
        }

        private void InitFeatureValues(IPhysicalDeviceModel device)
        {
            // On the first read, the lazy starts the feature query, keeps its Task for GetAwaiter
            // and returns false.
            showPersistDataPointValue = new Lazy<bool>(() =>
            {
                NotifyTaskCompletion<bool> task = new NotifyTaskCompletion<bool>(GetIsFeatureAvailable(device), false, delegate (bool value)
                    {
                       
                    });
                this.task = task.Task;
                return false;
            });

            // Tells bindings to read the new lazy, which starts the query.
            RaisePropertyChanged(() => ShowPersistDataPointValue);
        }

        private Task<bool> GetIsFeatureAvailable(IPhysicalDeviceModel device)
        {
            // Without a feature service, the error is logged and a completed false result is
            // returned.
            if (featureService == null)
            {
                Log.Error("this.featureService is null");
                return Task.FromResult(false);
            }

            return featureService.IsFeatureAvailable(device, DataPointsCanPersistValueFeatureKey);
        }

        /// <summary>
        /// Sets the property SelectedKnxDptString when the type of the DataPointModel is changed.
        /// </summary>
        /// <param name="obj">The datapoint model.</param>
        private void UpdateSelectedKnxDataPointType(IDataPointModel obj)
        {
            RaisePropertyChanged(() => SelectedKnxDptString);
        }
    }
}
