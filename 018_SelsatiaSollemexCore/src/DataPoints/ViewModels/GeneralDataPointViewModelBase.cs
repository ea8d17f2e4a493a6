/*
 * Abstract base view model that wraps a data point model of type T, exposes its fields as bindable
 * strings and keeps per-property validation messages available through GetErrors, HasErrors and
 * the ErrorsChanged event. The constructor snapshots the model and its operation flags, then
 * subscribes property observers so that changes to the model re-raise notifications for the view
 * properties derived from them; Dispose releases those subscriptions. Name edits are validated
 * before they reach the model, while SaveToModel persists through a repository and refreshes the
 * snapshots so ModelChanged compares against the last saved state. Changes to the default-value
 * initialization mode are written to the repository at once, together with a change-log entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.Windows.Input;
using System.Windows.Threading;

using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.TypeConverter;
using Selsatia.Sollemex.Core.DataPoints.Interfaces;
using Selsatia.Sollemex.Core.DataPoints.Models;
using Selsatia.Sollemex.Core.DragDropTransferObjects;
using Selsatia.Sollemex.Core.Interfaces.ViewModel;
using Selsatia.Sollemex.Core.TypeConverter;
using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;

using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;

namespace Selsatia.Sollemex.Core.DataPoints.ViewModels
{
    /// <summary>
    /// Subclasses supply the display names, the filter matching and SaveCommand; T is the concrete
    /// model type that ModelChanged compares property by property.
    /// </summary>
    public abstract class GeneralDataPointViewModelBase<T> : NotificationObject, IDataPointViewModel, IDragSource where T : class, IDataPointModel
    {
        /// <summary>
        /// Holds the subscriptions created in the constructor; Dispose disposes each one and then
        /// empties the list.
        /// </summary>
        protected readonly IList<IDisposable> Observer = new List<IDisposable>();
        private readonly IDataPointUrnService dataPointUrnService;
        private readonly IDefinitionsUrnTransformer definitionsUrnTransformer;
        /// <summary>
        /// Messages per property name, with errors at the front and warnings at the end; a key is
        /// removed once its list is empty, so a non-zero Count means at least one property has a
        /// message.
        /// </summary>
        private readonly Dictionary<string, List<string>> errors = new Dictionary<string, List<string>>();
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IUiDatapointValueConverter uiDataPointTypeConverter;
        private readonly IDataPointPropertiesValidator validator;
        /// <summary>
        /// Holds the name as typed, which can differ from Model.EntityName while the name has
        /// validation errors.
        /// </summary>
        private string datapointName;
        private bool isSelected;
        /// <summary>
        /// Cache for the Urn property, filled on first read.
        /// </summary>
        private string urn;

        protected GeneralDataPointViewModelBase(IRepositoryFactory repositoryFactory, IDataPointPropertiesValidator validator, T model, IDataPointUrnService dataPointUrnService, IDefinitionsUrnTransformer definitionsUrnTransformer, IEventAggregator eventAggregator)
        {
            // Create a copy (clone) of the current data point properties for later comparison
            Model = model;
            // Snapshot used by ModelChanged; SaveToModel replaces it after each save.
            ModelClone = Model.Clone() as IDataPointModel;
            // The flags get their own snapshot because ModelChanged compares Event, Read and Write
            // individually before it compares the whole model.
            OperationFlagsClone = model.OperationFlags.Clone() as IOperationFlags;

            this.validator = validator;
            this.dataPointUrnService = dataPointUrnService;
            this.repositoryFactory = repositoryFactory;
            this.definitionsUrnTransformer = definitionsUrnTransformer;

            // Each observer ties one model property to the view properties computed from it, so
            // bindings refresh even when the model is changed by other code.
            Observer.Add(PropertyObserverFactory.CreateStatic<T>(model, () => Model.EntityName, a => RaisePropertyChanged(() => DataPointName)));
            Observer.Add(PropertyObserverFactory.CreateStatic<IDataPointModel>(Model, () => Model.ValueSubTypeUrn, a => RaisePropertyChanged(() => LocalizedValueSubType)));
            // ValueTypeUrn selects the localized type text, the kind of range text (character
            // limit or min..max) and the branch used for the hint text.
            Observer.Add(PropertyObserverFactory.CreateStatic<IDataPointModel>(Model, () => Model.ValueTypeUrn, a =>
            {
                RaisePropertyChanged(() => LocalizedValueType);
                RaisePropertyChanged(() => LocalizedRange);
                RaisePropertyChanged(() => DefaultValueHintText);
            }));
            // A new data point type can change how Min, Max and DefaultValue are converted to
            // text, so all three are re-read.
            Observer.Add(PropertyObserverFactory.CreateStatic<IDataPointModel>(Model, () => Model.DataPointTypeUrn, a =>
            {
                RaisePropertyChanged(() => Min);
                RaisePropertyChanged(() => Max);
                RaisePropertyChanged(() => DefaultValue);
            }));
            Observer.Add(PropertyObserverFactory.CreateStatic<IDataPointModel>(Model, () => Model.OperationFlags, a => RaisePropertyChanged(() => OperationFlags)));
            // As written, these two observers re-raise DefaultValueInit and DefaultValueEnabled
            // when EntityName changes.
            Observer.Add(PropertyObserverFactory.CreateStatic<T>(model, () => Model.EntityName, a => RaisePropertyChanged(() => DefaultValueInit)));
            Observer.Add(PropertyObserverFactory.CreateStatic<T>(model, () => Model.EntityName, a => RaisePropertyChanged(() => DefaultValueEnabled)));

            // The field is set directly rather than through the setter, so construction runs no
            // name validation.
            datapointName = Model.EntityName;
            EventAggregatorInstance = eventAggregator;
            // Used only by Min and Max to turn the model's limits into text.
            uiDataPointTypeConverter = new UiDatapointValueConverter();
        }

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        public abstract string DisplayName { get; }

        public abstract string InputOutputName { get; }

        public string DataPointName
        {
            get { return datapointName; }
            set
            {
                // The typed value is always stored and validated, but it is copied to the model
                // only when HasErrors is false. Example: clearing the name adds
                // EmptyDataPointName, the box shows the empty text and Model.EntityName keeps the
                // old name. Because HasErrors covers every property, an error on any other
                // property also blocks the copy.
                datapointName = value;
                GetNameError(() => DataPointName);
                RaisePropertyChanged(() => DataPointName);

                if (!this.HasErrors)
                {
                    Model.EntityName = datapointName;
                }
            }
        }

        public string DefaultValue
        {
            // Reads the model's value as text; the setter hands the string to the model unchanged.
            get { return Model.DefaultValue.ToString(); }
            set { Model.DefaultValue = value; }
        }

        public bool DefaultValueEnabled
        {
            get
            {
                // True only for the "defaultvalue" mode; SetNewDefaultValueInit raises the change
                // notification after the mode is switched.
                return Model.DefaultValueInit == "defaultvalue";
            }
        }

        public string DefaultValueHintText
        {
            get
            {
                string defaultValueText;

                // The data point type is checked first and the value type only as a fallback.
                // Example: a Temperature data point yields "24.0", which is returned as
                // ForExampleAbbr followed by a space and "24.0".
                switch (Model.DataPointTypeUrn)
                {
                    case "de.selsatia.schema.datapoints.Percentage":
                    case "de.selsatia.schema.datapoints.Percent":
                        defaultValueText = "100.0";
                        break;

                    case "de.selsatia.schema.datapoints.Degree":
                        defaultValueText = "90.0";
                        break;

                    case "de.selsatia.schema.datapoints.Temperature":
                        defaultValueText = "24.0";
                        break;

                    case "de.selsatia.schema.datapoints.Float":
                        defaultValueText = "670760.96";
                        break;

                    default:
                        switch (Model.ValueTypeUrn)
                        {
                            case "de.selsatia.schema.valuetypes.Date":
                            case "de.selsatia.schema.valuetypes.DateTime":
                                var date = DateTime.Today;
                                var time = DateTime.Now;

                                // Date and DateTime both produce today's date plus the current
                                // time, with every part zero-padded: year to four digits and the
                                // rest to two, so a time of 9:05:03 is shown as 09:05:03.
                                defaultValueText = string.Format("{0}-{1}-{2} {3}:{4}:{5}", date.Year.ToString("D4"), date.Month.ToString("D2"), date.Day.ToString("D2"), time.Hour.ToString("D2"), time.Minute.ToString("D2"), time.Second.ToString("D2"));
                                break;

                            case "de.selsatia.schema.valuetypes.Time":
                                var timespan = DateTime.Now.TimeOfDay;
                                defaultValueText = string.Format("{0}:{1}:{2}", timespan.Hours.ToString("D2"), timespan.Minutes.ToString("D2"), timespan.Seconds.ToString("D2"));
                                break;

                            case "de.selsatia.schema.valuetypes.TimeSpan":
                                defaultValueText = "3600";
                                break;

                            case "de.selsatia.schema.valuetypes.String":
                                // A MaxLen of 0 or 1 selects the single-character example;
                                // anything larger selects the text example.
                                defaultValueText = Model.MaxLen > 1 ? Properties.Resource.DefaultValueExampleText : Properties.Resource.DefaultValueExampleCharacter;
                                break;

                            case "de.selsatia.schema.valuetypes.Byte":
                            case "de.selsatia.schema.valuetypes.Binary":
                            case "de.selsatia.schema.valuetypes.Integer":
                            case "de.selsatia.schema.valuetypes.Int64":
                            case "de.selsatia.schema.valuetypes.Word":
                            case "de.selsatia.schema.valuetypes.DWord":
                            case "de.selsatia.schema.valuetypes.QWord":
                                // Integer-like types and all unlisted value types use the
                                // formatted Max value as their example.
                                defaultValueText = Max;
                                break;

                            default:
                                defaultValueText = Max;
                                break;
                        }

                        break;
                }

                return string.Format("{0} {1}", Properties.Resource.ForExampleAbbr, defaultValueText);
            }
        }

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

        public INotifyDataErrorHandler ErrorHandler { get; set; }

        /// <summary>
        /// Set once in the constructor and exposed for subclasses.
        /// </summary>
        public IEventAggregator EventAggregatorInstance { get; private set; }

        public bool HasErrors
        {
            get { return this.errors.Count > 0; }
        }

        public IIdObject Id
        {
            get { return Model.Id; }
        }

        public bool IsSelected
        {
            get
            {
                return this.isSelected;
            }

            set
            {
                // Returning on an equal value avoids raising PropertyChanged when nothing changed.
                if (value.Equals(this.isSelected))
                {
                    return;
                }

                this.isSelected = value;
                this.RaisePropertyChanged(() => this.IsSelected);
            }
        }

        public string LocalizedRange
        {
            get
            {
                string rangeText = string.Empty;

                // String value types show a character limit using MaxLen and an encoding label;
                // string data point types not listed here leave the text empty. All other value
                // types show the localized label followed by min..max.
                switch (Model.ValueTypeUrn)
                {
                    case "de.selsatia.schema.valuetypes.String":
                        string comment = Properties.Resource.MaxAmountOfCharacters;

                        switch (Model.DataPointTypeUrn)
                        {
                            case "de.selsatia.schema.datapoints.Iso88591":
                                rangeText = string.Format(comment, Model.MaxLen, "Iso88591");
                                break;

                            case "de.selsatia.schema.datapoints.Ascii":
                                rangeText = string.Format(comment, Model.MaxLen, "Ascii");
                                break;

                            case "de.selsatia.schema.datapoints.String":
                                // A plain String data point with MaxLen 0 produces empty range
                                // text.
                                rangeText = Model.MaxLen != 0 ? string.Format(comment, Model.MaxLen, string.Empty) : string.Empty;
                                break;
                        }

                        break;

                    default:
                        rangeText = string.Format("{0} {1}..{2}", Properties.Resource.ValueRangeMinimumMaximum, Min, Max);
                        break;
                }

                return rangeText;
            }
        }

        public string LocalizedValueSubType
        {
            get { return definitionsUrnTransformer.GetLocalizedSubType(Model.ValueSubTypeUrn); }
        }

        public string LocalizedValueType
        {
            get { return definitionsUrnTransformer.GetLocalizedValueType(Model.ValueTypeUrn); }
        }

        public string LocalizedDataPointType
        {
            get { return definitionsUrnTransformer.GetLocalizedValueType(Model.DataPointTypeUrn); }
        }

        public string Max
        {
            // The converter receives the model as well, so the output depends on the model's type
            // information as well as on the raw limit.
            get { return uiDataPointTypeConverter.ConvertToString(Model.Max, Model); }
        }

        public string Min
        {
            get { return uiDataPointTypeConverter.ConvertToString(Model.Min, Model); }
        }

        public IDataPointModel Model { get; private set; }

        public IDataPointModel ModelClone { get; set; }

        public IOperationFlags OperationFlags
        {
            get { return Model.OperationFlags; }
        }

        public IOperationFlags OperationFlagsClone { get; set; }
        public ICommand SaveCommand { get; protected set; }

        public IDragDropInfo SelectionProvider { get; set; }

        public string Urn
        {
            // The URN is fetched from the service on first read and then cached; if the service
            // returns null or empty, the next read asks again.
            get { return string.IsNullOrEmpty(this.urn) ? this.urn = this.dataPointUrnService.GetUrn(this.Model) : this.urn; }
        }

        public abstract bool Matches(string filterString);

        public abstract bool MatchesAdvanced(string filterString);

        public void AddError(string propertyName, string error, bool isWarning)
        {
            // Creates the list on first use for a property; the new list is then always filled,
            // because it cannot already contain the message.
            if (!this.errors.ContainsKey(propertyName))
            {
                this.errors[propertyName] = new List<string>();
            }

            // A duplicate message for the same property is ignored and raises no event. Errors are
            // inserted at index 0 so they come before warnings, which are appended.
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

        public ISerializable CreateTransferObject()
        {
            // The transfer object carries only the Id and the runtime type name of the concrete
            // subclass.
            return new SerializedServiceObject(this.Id, GetType().Name);
        }

        public void Dispose()
        {
            // Clearing after disposal makes a second Dispose call do nothing.
            foreach (var item in Observer)
            {
                item.Dispose();
            }

            Observer.Clear();
        }

        public IEnumerable GetErrors(string propertyName)
        {
            // Returns null for a null or empty property name and for a property without messages;
            // otherwise returns the stored list itself.
            return (string.IsNullOrEmpty(propertyName) || !this.errors.ContainsKey(propertyName)) ? null : this.errors[propertyName];
        }

        /// <summary>
        /// True when the model differs from the snapshot taken at construction or at the last
        /// SaveToModel. The Event, Read and Write flags are checked first; otherwise all public
        /// instance properties of the model are compared with those of the clone.
        /// </summary>
        public bool ModelChanged()
        {
            // Step 1: Check OperationFlags:
            if (OperationFlagsClone.Event != Model.OperationFlags.Event ||
                OperationFlagsClone.Read != Model.OperationFlags.Read ||
                OperationFlagsClone.Write != Model.OperationFlags.Write)
            {
                return true;
            }

            // Step 2: Check Model:
            return !(Model as T).PublicInstancePropertiesEqual(ModelClone as T);
        }

        public void RemoveError(string propertyName, string error)
        {
            // Does nothing and raises no event when the message is not recorded for that property.
            if (this.errors.ContainsKey(propertyName) && this.errors[propertyName].Contains(error))
            {
                this.errors[propertyName].Remove(error);

                // Removing the empty key keeps HasErrors false once every message is gone.
                if (this.errors[propertyName].Count == 0)
                {
                    this.errors.Remove(propertyName);
                }

                this.RaiseErrorsChanged(propertyName);
            }
        }

        /// <summary>
        /// Searches for errors in the current entity name string
        /// </summary>
        /// <param name="nameExpression">Lambda expression value to retrieve the current error message and view property</param>
        protected void GetNameError(Expression<Func<object>> nameExpression)
        {
            // Resolves the property name from the lambda, so the messages are stored under the
            // name the view binds to.
            var propertyName = ExpressionExtensions.GetExpressionMemberName(nameExpression);
            string newName = DataPointName;

            // Remove old errors first!
            RemoveError(propertyName, Properties.Resource.DuplicatedDataPointName);
            // Both name errors are cleared before the checks, so a message from an earlier value
            // does not linger after the name is corrected.
            RemoveError(propertyName, Properties.Resource.EmptyDataPointName);

            // Search for the next error...
            if (string.IsNullOrWhiteSpace(newName))
            {
                AddError(propertyName, Properties.Resource.EmptyDataPointName, false);
            }

            // This check runs even for an empty name, so a single value can carry both errors at
            // once.
            if (this.validator.DataPointNameAlreadyExists(this.Model, newName))
            {
                AddError(propertyName, Properties.Resource.DuplicatedDataPointName, false);
            }
        }

        protected void RaiseErrorsChanged(string propertyName)
        {
            // The event is raised through Dispatch.Action at Normal dispatcher priority, and the
            // null check on the handler happens inside the action when it runs.
            Dispatch.Action(
                () =>
                {
                    if (this.ErrorsChanged != null)
                    {
                        this.ErrorsChanged(this, new DataErrorsChangedEventArgs(propertyName));
                    }
                },
                DispatcherPriority.Normal,
                true);
        }

        protected void SaveToModel()
        {
            // A new repository is created for each save and disposed once the model has been
            // updated and saved.
            using (var repository = repositoryFactory.CreateRepository())
            {
                repository.UpdateAndSave(Model);
            }

            // Make a clone again to track possible next changes
            ModelClone = Model.Clone() as IDataPointModel;
            // Fresh snapshots make ModelChanged return false until the next edit.
            OperationFlagsClone = Model.OperationFlags.Clone() as IOperationFlags;
        }

        private void SetNewDefaultValueInit(string value)
        {
            // A null or unchanged value returns early, so nothing is written and no log entry is
            // made.
            if (value != null && value != Model.DefaultValueInit)
            {
                Model.DefaultValueInit = value;

                using (var repository = repositoryFactory.CreateRepository())
                {
                    LocalizationElement defaultValue;

                    // Only chooses the localized label for the change log: "none" and
                    // "readonstart" have their own labels, and every other mode uses the
                    // default-value label.
                    if (Model.DefaultValueInit == "none")
                    {
                        defaultValue = new LocalizationElement(Properties.Resource.DefaultValueInitNone, false);
                    }
                    else if (Model.DefaultValueInit == "readonstart")
                    {
                        defaultValue = new LocalizationElement(Properties.Resource.DefaultValueInitReadOnStart, false);
                    }
                    else
                    {
                        defaultValue = new LocalizationElement(Properties.Resource.DefaultValueInitDefaultValue, false);
                    }

                    // The model is updated first; SaveChanges then stores it with the change-log
                    // key, the data point name and the chosen label.
                    repository.Update(Model);
                    repository.SaveChanges("ChangeLogDefaultValueInit", new LocalizationElement(this.DataPointName, false), defaultValue);
                }

                // The mode decides whether DefaultValueEnabled is true, so that property is
                // re-raised after the change.
                RaisePropertyChanged(() => DefaultValueEnabled);
            }
        }
    }
}
