/*
 * Provides an abstract view model around one data point model. It shows the model's values as
 * display strings, keeps per-property validation messages and writes edits back through
 * repositories. The constructor attaches observers to the model's ValueTypeUrn, Urn, EntityName,
 * LogicalName and DefaultValueInit. These raise change notifications or copy values into the view
 * model's own DataPointName and LogicalName, and are kept in Observer until Dispose. The parent
 * device is looked up lazily through a repository. Setting DataPointName re-runs the empty and
 * duplicate name checks, whose messages go into the errors dictionary and raise ErrorsChanged on
 * the dispatcher. SaveToModel copies the names back and saves only when no messages are recorded,
 * whereas a DefaultValueInit change is saved at once with a change-log entry.
 */
namespace Selsatia.Sollemex.Core.Ui.DataPoints.ViewModels
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq.Expressions;
    using System.Windows.Threading;

    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.DataPoints;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.DragDrop;
    using Selsatia.Sollemex.Core.Contracts.TypeConverter;
    using Selsatia.Sollemex.Core.Ui.Interfaces.ViewModel;
    using Selsatia.Sollemex.Resources;
    using Selsatia.Sollemex.Universal.Extensions;
    using Selsatia.Sollemex.Universal.Helper;
    using Selsatia.Sollemex.Universal.Infrastructure;
    using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
    using Selsatia.Sollemex.Universal.Mvvm;

    using Prism.Events;

    public abstract class GeneralDataPointViewModelBase<T> : ViewModelBase, IDataPointViewModel where T : class, IDataPointModel
    {
        /// <summary>
        /// Used only by Urn, which caches its result in urn.
        /// </summary>
        private readonly IEntityAddressingScheme entityAddressingScheme;

        /// <summary>
        /// Invoked by InitDataPointLocalization with Model to build DataPointLocalization.
        /// </summary>
        private readonly Func<IDataPointModel, IDataPointLocalizationViewModel> createDataPointLocalizationViewModel;

        private readonly IRepositoryFactory repositoryFactory;

        private readonly IAsyncResultNotifier resultNotifier;

        private readonly IUiDatapointValueConverter datapointValueConverter;

        private readonly IDataPointPropertiesValidator validator;

        /// <summary>
        /// Maps a property name to its messages. Errors are inserted at the front and warnings
        /// appended. RemoveError drops a key once its list empties, so every key has at least one
        /// message.
        /// </summary>
        private readonly Dictionary<string, List<string>> errors = new Dictionary<string, List<string>>();

        private bool isSelected;

        private string urn;

        /// <summary>
        /// Replaced by the protected PhysicalDeviceModel setter, so a supplied device skips the
        /// repository lookup.
        /// </summary>
        private Lazy<IPhysicalDeviceModel> deviceModel;

        protected GeneralDataPointViewModelBase(
            IRepositoryFactory repositoryFactory,
            IDataPointPropertiesValidator validator,
            T model,
            IEntityAddressingScheme entityAddressingScheme,
            Func<IDataPointModel, IDataPointLocalizationViewModel> dataPointLocalizationViewModelCreator,
            IEventAggregator eventAggregator,
            IAsyncResultNotifier resultNotifier)
        {
            this.createDataPointLocalizationViewModel = dataPointLocalizationViewModelCreator;
            this.resultNotifier = resultNotifier;
            this.Model = model;
            // The repository query is deferred until PhysicalDeviceModel is first read, and the
            // repository is disposed right after GetParent returns.
            this.deviceModel = new Lazy<IPhysicalDeviceModel>(
                () =>
                    {
                        using (var repo = repositoryFactory.CreateRepository())
                        {
                            return repo.GetParent<IPhysicalDeviceModel>(model);
                        }
                    });
            this.validator = validator;
            this.entityAddressingScheme = entityAddressingScheme;
            this.repositoryFactory = repositoryFactory;

            // Must come after createDataPointLocalizationViewModel is assigned, because it invokes
            // that delegate.
            this.InitDataPointLocalization();

            // A value type change alters both the range text and the example hint, so both
            // bindings are refreshed.
            this.Observer.Add(
                PropertyObserverFactory.CreateStatic(
                    this.Model,
                    () => this.Model.ValueTypeUrn,
                    _ =>
                        {
                            this.OnPropertyChanged(() => this.LocalizedRange);
                            this.OnPropertyChanged(() => this.DefaultValueHintText);
                        }));

            // Min, Max and DefaultValue are rendered from the model, so bindings re-read them when
            // the Urn changes.
            this.Observer.Add(
                PropertyObserverFactory.CreateStatic(
                    this.Model,
                    () => this.Model.Urn,
                    _ =>
                        {
                            this.OnPropertyChanged(() => this.Min);
                            this.OnPropertyChanged(() => this.Max);
                            this.OnPropertyChanged(() => this.DefaultValue);
                        }));

            // Assigning through the DataPointName setter also re-runs the empty and duplicate name
            // checks on every model rename.
            this.Observer.Add(
                PropertyObserverFactory.CreateStatic(
                    model,
                    () => this.Model.EntityName,
                    _ =>
                        {
                            this.DataPointName = this.Model.EntityName;
                            this.OnPropertyChanged(() => this.DataPointName);
                        }));

            this.Observer.Add(
                PropertyObserverFactory.CreateStatic(
                    model,
                    () => this.Model.LogicalName,
                    _ =>
                        {
                            this.LogicalName = this.Model.LogicalName;
                            this.OnPropertyChanged(() => this.LogicalName);
                        }));

            // Default value editing is enabled only while the init mode equals "defaultvalue".
            this.Observer.Add(
                PropertyObserverFactory.CreateStatic(
                    model,
                    () => this.Model.DefaultValueInit,
                    changedModel =>
                        {
                            this.OnPropertyChanged(() => this.DefaultValueInit);
                            this.DefaultValueEnabled = changedModel.DefaultValueInit == "defaultvalue";
                        }));

            // Goes through the setter, so name validation runs once during construction. This
            // relies on validator being assigned earlier in the constructor.
            this.DataPointName = this.Model.EntityName;
            this.LogicalName = this.Model.LogicalName;
            this.EventAggregatorInstance = eventAggregator;
            this.datapointValueConverter = new UiDatapointValueConverter();
        }

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        public string DataPointName
        {
            get
            {
                return this.Get<string>();
            }

            set
            {
                this.Set(value);
                this.GetNameError(() => this.DataPointName);
            }
        }

        public string LogicalName
        {
            get
            {
                return this.Get<string>();
            }

            set
            {
                this.Set(value);
            }
        }

        /// <summary>
        /// The setter writes only to the model and saves nothing itself. The getter returns the
        /// model's DefaultValue as text.
        /// </summary>
        public string DefaultValue
        {
            get
            {
                return this.Model.DefaultValue.ToString();
            }

            set
            {
                this.Model.DefaultValue = value;
            }
        }

        public bool DefaultValueEnabled
        {
            get
            {
                return this.Get<bool>();
            }

            set
            {
                this.Set(value);
            }
        }

        /// <summary>
        /// Picks an example by data point type Urn first, then by value type, and falls back to the
        /// Max text. The result is ForExampleAbbr, a space, then the example. For a Time value read
        /// at 9:05:07 the example is "09:05:07".
        /// </summary>
        public string DefaultValueHintText
        {
            get
            {
                string example;
                switch (this.Model.Urn)
                {
                    case KnownTypeIds.DataPoints.Percentage:
                    case KnownTypeIds.DataPoints.Percent:
                        example = "100.0";
                        break;
                    case KnownTypeIds.DataPoints.Degree:
                        example = "90.0";
                        break;
                    case KnownTypeIds.DataPoints.Temperature:
                        example = "24.0";
                        break;
                    case KnownTypeIds.DataPoints.Float:
                        example = "670760.96";
                        break;
                    default:
                        switch (this.Model.ValueTypeUrn)
                        {
                            case KnownTypeIds.Valuetypes.Date:
                            case KnownTypeIds.Valuetypes.DateTime:
                                {
                                    // Date and DateTime share one format: a four-digit year and
                                    // two-digit month, day, hour, minute and second. The date
                                    // comes from Today and the time from Now.
                                    var today = DateTime.Today;
                                    var now = DateTime.Now;

                                    example = string.Format(
                                        "{0}-{1}-{2} {3}:{4}:{5}",
                                        today.Year.ToString("D4"),
                                        today.Month.ToString("D2"),
                                        today.Day.ToString("D2"),
                                        now.Hour.ToString("D2"),
                                        now.Minute.ToString("D2"),
                                        now.Second.ToString("D2"));

                                    break;
                                }

                            case KnownTypeIds.Valuetypes.Time:
                                {
                                    var timeOfDay = DateTime.Now.TimeOfDay;

                                    example = string.Format(
                                        "{0}:{1}:{2}",
                                        timeOfDay.Hours.ToString("D2"),
                                        timeOfDay.Minutes.ToString("D2"),
                                        timeOfDay.Seconds.ToString("D2"));

                                    break;
                                }

                            case KnownTypeIds.Valuetypes.TimeSpan:
                                example = "3600";
                                break;
                            case KnownTypeIds.Valuetypes.String:
                                // A MaxLen above 1 picks the text example, otherwise the
                                // single-character example.
                                example = this.Model.MaxLen > 1 ? Resources.DefaultValueExampleText : Resources.DefaultValueExampleCharacter;
                                break;
                            default:
                                example = this.Max;
                                break;
                        }

                        break;
                }

                return string.Format("{0} {1}", Resources.ForExampleAbbr, example);
            }
        }

        public string DefaultValueInit
        {
            get
            {
                return this.Model.DefaultValueInit;
            }

            set
            {
                this.SetNewDefaultValueInit(value);
            }
        }

        public INotifyDataErrorHandler ErrorHandler { get; set; }

        public IEventAggregator EventAggregatorInstance { get; }

        /// <summary>
        /// True whenever any property has a message, warnings included.
        /// </summary>
        public bool HasErrors => this.errors.Count > 0;

        public IIdObject Id => this.Model.Id;

        public bool IsSelected
        {
            get
            {
                return this.isSelected;
            }

            set
            {
                // Returning early on an unchanged value means no notification is raised.
                if (value.Equals(this.isSelected))
                {
                    return;
                }

                this.isSelected = value;
                this.OnPropertyChanged(() => this.IsSelected);
            }
        }

        /// <summary>
        /// For string value types this builds a maximum-character text from MaxLen and the type
        /// name. A plain String with MaxLen 0, or any other string type Urn, yields an empty
        /// string. Other value types give the label followed by "Min..Max"; for example, Min "0"
        /// and Max "100" give "label 0..100".
        /// </summary>
        public string LocalizedRange
        {
            get
            {
                var range = string.Empty;
                if (this.Model.ValueTypeUrn == KnownTypeIds.Valuetypes.String)
                {
                    var rangeText = Resources.MaxAmountOfCharacters;
                    switch (this.Model.Urn)
                    {
                        case KnownTypeIds.DataPoints.Iso88591:
                            range = string.Format(rangeText, this.Model.MaxLen, KnownTypeIds.TypeNames.DataPoints.Iso88591);
                            break;

                        case KnownTypeIds.DataPoints.Ascii:
                            range = string.Format(rangeText, this.Model.MaxLen, KnownTypeIds.TypeNames.DataPoints.Ascii);
                            break;

                        case KnownTypeIds.DataPoints.String:
                            if (this.Model.MaxLen != 0)
                            {
                                range = string.Format(rangeText, this.Model.MaxLen, string.Empty);
                            }

                            break;
                    }
                }
                else
                {
                    range = string.Format("{0} {1}..{2}", Resources.ValueRangeMinimumMaximum, this.Min, this.Max);
                }

                return range;
            }
        }

        public IDataPointLocalizationViewModel DataPointLocalization { get; private set; }

        /// <summary>
        /// The converter formats the raw Max using the model, so the text follows the model's type.
        /// </summary>
        public string Max
        {
            get
            {
                return this.datapointValueConverter.ConvertToString(this.Model.Max, this.Model);
            }
        }

        public string Min
        {
            get
            {
                return this.datapointValueConverter.ConvertToString(this.Model.Min, this.Model);
            }
        }

        public IDataPointModel Model { get; }

        public string NewGdsValue { get; set; }

        public IOperationFlags OperationFlags
        {
            get
            {
                return this.Model.OperationFlags;
            }
        }

        /// <summary>
        /// The first read runs the repository lookup, and later reads reuse the result.
        /// </summary>
        public IPhysicalDeviceModel PhysicalDeviceModel
        {
            get
            {
                return this.deviceModel.Value;
            }

            protected set
            {
                this.deviceModel = new Lazy<IPhysicalDeviceModel>(() => value);
            }
        }

        public abstract string DisplayName { get; }

        public abstract string InputOutputName { get; }

        public System.Windows.Input.ICommand SaveCommand { get; protected set; }

        /// <summary>
        /// No property of a core data point takes a dropped item; a derived view model that has
        /// one handles the drop.
        /// </summary>
        public virtual void ExecutePropertyInfoDrop(Universal.Interfaces.DragDrop.ITransferObject transferObject, string propertyInfo)
        {
        }

        public IDragDropInfo SelectionProvider { get; set; }

        /// <summary>
        /// Computed on first read and cached. A null or empty result is computed again on the next
        /// read.
        /// </summary>
        public string Urn
        {
            get
            {
                if (string.IsNullOrEmpty(this.urn))
                {
                    this.urn = this.entityAddressingScheme.GetUrn(this.Model);
                }

                return this.urn;
            }
        }

        public string AutomationId
        {
            get { return this.Model.LogicalName; }
        }

        /// <summary>
        /// Another name for the base Disposables list. It holds the constructor's observers until
        /// Dispose clears it.
        /// </summary>
        protected IList<IDisposable> Observer
        {
            get
            {
                return this.Disposables;
            }
        }

        /// <summary>
        /// Returns null when Model is not a T0.
        /// </summary>
        public T0 GetModel<T0>() where T0 : class
        {
            return this.Model as T0;
        }

        public abstract bool Matches(string filterString);

        public abstract bool MatchesAdvanced(string filterString);

        /// <summary>
        /// A message already present is ignored and raises no event. A new message is inserted
        /// first when it is an error and appended when it is a warning, and ErrorsChanged is raised
        /// for that property.
        /// </summary>
        public void AddError(string propertyName, string error, bool isWarning)
        {
            if (!this.errors.ContainsKey(propertyName))
            {
                this.errors[propertyName] = new List<string>();
            }

            if (!this.errors[propertyName].Contains(error))
            {
                if (isWarning)
                {
                    this.errors[propertyName].Add(error);
                }
                else
                {
                    this.errors[propertyName].Insert(0, error);
                }

                this.RaiseErrorsChanged(propertyName);
            }
        }

        /// <summary>
        /// When the model's Write flag is false, a warning is shown through the result notifier and
        /// false is returned.
        /// </summary>
        public bool CheckWriteAccessAndNotify()
        {
            if (this.OperationFlags.Write == false)
            {
                this.resultNotifier.Notify(this.GetWriteFlagMissingMessage(), InfoMessageEventLevel.Warning);
                return false;
            }

            return true;
        }

        /// <summary>
        /// The transfer object carries the model Id and the runtime type name of the concrete view
        /// model.
        /// </summary>
        public ITransferObject CreateTransferObject()
        {
            return new SerializedServiceObject(this.Id, this.GetType().Name);
        }

        public override void Dispose()
        {
            base.Dispose();
            foreach (var disposable in this.Observer)
            {
                disposable.Dispose();
            }

            this.Observer.Clear();

            // DataPointLocalization is set to null after disposal, so a second Dispose does not
            // dispose it again.
            if (this.DataPointLocalization != null)
            {
                this.DataPointLocalization.Dispose();
                this.DataPointLocalization = null;
            }
        }

        /// <summary>
        /// Returns null, not an empty list, for an empty name or a property without messages.
        /// Otherwise it returns the stored list itself.
        /// </summary>
        public IEnumerable GetErrors(string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName) || !this.errors.ContainsKey(propertyName))
            {
                return null;
            }

            return this.errors[propertyName];
        }

        /// <summary>
        /// ErrorsChanged is raised only when a message was actually removed. Dropping the emptied
        /// key is what lets HasErrors become false.
        /// </summary>
        public void RemoveError(string propertyName, string error)
        {
            if (this.errors.ContainsKey(propertyName) && this.errors[propertyName].Contains(error))
            {
                this.errors[propertyName].Remove(error);
                if (this.errors[propertyName].Count == 0)
                {
                    this.errors.Remove(propertyName);
                }

                this.RaiseErrorsChanged(propertyName);
            }
        }

        public virtual void BeginEdit()
        {
        }

        public virtual void EndEdit()
        {
        }

        public virtual void CancelEdit()
        {
        }

        /// <summary>
        /// Both name messages are removed first and then added again as needed, so a name can carry
        /// both at once. The key is the member name taken from the expression, such as
        /// "DataPointName". The duplicate check also runs for an empty name.
        /// </summary>
        protected void GetNameError(Expression<Func<object>> nameExpression)
        {
            var name = nameExpression.GetExpressionMemberName();
            var value = this.DataPointName;

            this.RemoveError(name, Resources.DuplicatedDataPointName);
            this.RemoveError(name, Resources.EmptyDataPointName);

            if (string.IsNullOrWhiteSpace(value))
            {
                this.AddError(name, Resources.EmptyDataPointName, false);
            }

            if (this.validator.DataPointNameAlreadyExists(this.Model, value))
            {
                this.AddError(name, Resources.DuplicatedDataPointName, false);
            }
        }

        protected void InitDataPointLocalization()
        {
            this.DataPointLocalization = this.createDataPointLocalizationViewModel(this.Model);
            this.OnPropertyChanged(() => this.DataPointLocalization);
        }

        protected virtual string GetWriteFlagMissingMessage()
        {
            return Resources.DataPointIsNotWritable;
        }

        protected void RaiseErrorsChanged(string propertyName)
        {
            // ErrorsChanged is raised through the dispatcher at Normal priority.
            Dispatch.Action(
                () => this.ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName)),
                DispatcherPriority.Normal,
                true);
        }

        /// <summary>
        /// Any recorded message, warning or error, blocks saving. Otherwise the names are copied to
        /// the model, and UpdateAndSave runs only when the model reports changes.
        /// </summary>
        protected void SaveToModel()
        {
            if (this.HasErrors)
            {
                return;
            }

            this.Model.EntityName = this.DataPointName;
            this.Model.LogicalName = this.LogicalName;
            if (this.Model?.HasChanges() == true)
            {
                using (var repo = this.repositoryFactory.CreateRepository())
                {
                    repo.UpdateAndSave(this.Model);
                }
            }
        }

        /// <summary>
        /// A null value or an unchanged mode is ignored. Otherwise the model is updated and saved
        /// at once, with a change-log entry holding the data point name and a label for the mode.
        /// For example, "readonstart" gives the ReadOnStart label, and any mode other than "none"
        /// or "readonstart" gives the default value label.
        /// </summary>
        private void SetNewDefaultValueInit(string value)
        {
            if (value == null || value == this.Model.DefaultValueInit)
            {
                return;
            }

            this.Model.DefaultValueInit = value;
            using (var repo = this.repositoryFactory.CreateRepository())
            {
                LocalizationElement defaultInit;
                if (this.Model.DefaultValueInit == "none")
                {
                    defaultInit = new LocalizationElement(Resources.DefaultValueInitNone);
                }
                else if (this.Model.DefaultValueInit == "readonstart")
                {
                    defaultInit = new LocalizationElement(Resources.DefaultValueInitReadOnStart);
                }
                else
                {
                    defaultInit = new LocalizationElement(Resources.DefaultValueInitDefaultValue);
                }

                repo.Update(this.Model);
                repo.SaveChanges("ChangeLogDefaultValueInit", new LocalizationElement(this.DataPointName), defaultInit);
            }
        }
    }
}
