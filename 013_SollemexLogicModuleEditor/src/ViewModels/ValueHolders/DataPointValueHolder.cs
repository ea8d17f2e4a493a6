using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;

using Autofac;

using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.ValueEditors;
using Sollemex.LogicModule.Editor.Utility;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Mvvm;

using LogicModule.Engine.Core;
using LogicModule.ObjectModel.TypeSystem;

using Microsoft.Practices.ServiceLocation;

using Prism.Commands;

namespace Sollemex.LogicModule.Editor.ViewModels.ValueHolders
{
    /// <summary>
    /// A view model for data point input ports. For a basic implementation of an editable port, see <see cref="NumericValueHolder"/>.
    /// </summary>
    public class DataPointValueHolder : ValueEditorBase, IDataErrorInfo, IValueHolder, IDataPointParameterEditorHost
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DataPointValueHolder"/> class.
        /// </summary>
        /// <param name="portViewModel">Backing item with information about the port.</param>
        /// <param name="dataPointDisplayNameResolverFactory">The factory to create to display name.</param>
        public DataPointValueHolder(
            ILogicPortViewModel portViewModel,
            IDataPointDisplayNameResolverFactory dataPointDisplayNameResolverFactory)
            : base(typeof(IDataPointModel), (Func<object>)(() => portViewModel.Model.Value), portViewModel.SetValue)
        {
            this.PortViewModel = portViewModel;
            this.dataPointDisplayNameResolverFactory = dataPointDisplayNameResolverFactory;
            this.NavigateToDataPointViewCommand = new DelegateCommand(new Action(this.ExecuteNavigationToDataPointView));
            this.OpenDatapointViewCommand = new DelegateCommand(new Action(this.OpenDatapointView));
            // Access rights are read once from port metadata; later metadata changes are not
            // reflected in AcceptsReading, AcceptsWriting or AcceptsEventing.
            this.dataPointAccess = GetDataPointAccess();
            this.dataPointTokens = new List<WeakEventPropertyToken>();
            // Runs after the commands and token list exist, because assigning DataPointModel
            // disposes and fills dataPointTokens.
            SetValueFromModel(portViewModel.Model.Value);
        }

        /// <inheritdoc/>
        public IDataPointLocalizationViewModel DataPointLocalization { get; private set; }
        /// <summary>
        /// Gets a value indicating whether this data point port accepts eventing.
        /// </summary>
        public bool AcceptsEventing => this.PortAccept(DataPointAccess.Event);
        /// <summary>
        /// Gets a value indicating whether this data point port accepts reading access.
        /// </summary>
        public bool AcceptsReading => this.PortAccept(DataPointAccess.Read);
        /// <summary>
        /// Gets a value indicating whether this data point port accepts writing access.
        /// </summary>
        public bool AcceptsWriting => this.PortAccept(DataPointAccess.Write);

        /// <summary>
        /// The referenced data point.
        /// </summary>
        public IDataPointModel DataPointModel
        {
            get => this.value;
            set
            {
                if (this.SetProperty(ref this.value, value))
                {
                    // Handlers from the previously referenced data point are dropped first, so a
                    // replaced data point can no longer push name or type changes into this port.
                    this.dataPointTokens.ForEach(x => x.Dispose());
                    this.dataPointTokens.Clear();

                    // A null data point leaves DataPointLocalization at its previous value; only a
                    // non-null assignment refreshes it.
                    if (value != null)
                    {
                        this.UpdateDataPointLocalization();
                        if (this.DataPointModel != null)
                        {
                            // A change of Urn or ValueTypeUrn rebuilds the port value through the
                            // diagram's data point factory, which lets the port pick up the new
                            // type.
                            this.dataPointTokens.AddRange(new WeakEventPropertyToken[]
                            {
                                this.DataPointModel.AddPropertyChangeHandler(
                                    (s, args) =>
                                    {
                                        // A renamed data point only needs its display text
                                        // rebuilt, so the port value itself is not rewritten here.
                                        this.SetValueFromModel(null);
                                    },
                                    () => this.DataPointModel.EntityName),
                                this.DataPointModel.AddPropertyChangeHandler(
                                    this.HandleDataPointTypeChange,
                                    () => this.DataPointModel.Urn),
                                this.DataPointModel.AddPropertyChangeHandler(
                                    this.HandleDataPointTypeChange,
                                    () => this.DataPointModel.ValueTypeUrn)
                            });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The default value of the referenced data point, as localized string.
        /// </summary>
        public string DefaultValue
        {
            get => this.defaultValue;
            private set => this.SetProperty(ref this.defaultValue, value);
        }

        /// <summary>
        /// Validation error message.
        /// </summary>
        public string Error { get; private set; }

        /// <summary>
        /// Gets or sets the max length of a string data point.
        /// </summary>
        public string MaxDataPointLength
        {
            get => this.maxDataPointLength;
            set => this.SetProperty(ref this.maxDataPointLength, value);
        }

        /// <summary>
        /// The maximum value of the referenced data point, as localized string.
        /// </summary>
        public string MaxDataPointValue
        {
            get => this.maxDataPointValue;
            private set => this.SetProperty(ref this.maxDataPointValue, value);
        }

        /// <summary>
        /// The minimum value of the referenced data point, as localized string.
        /// </summary>
        public string MinDataPointValue
        {
            get => this.minDataPointValue;
            private set => this.SetProperty(ref this.minDataPointValue, value);
        }

        /// <inheritdoc />
        public string Name => this.PortViewModel.Name;

        /// <summary>
        /// Command to modify the referenced data point port.
        /// </summary>
        public ICommand NavigateToDataPointViewCommand { get; private set; }

        /// <inheritdoc/>
        public ILogicPortViewModel PortViewModel { get; private set; }

        /// <summary>
        /// The selected data point - in the <see cref="T:Sollemex.LogicModule.Editor.Views.DataPoints.SelectDataPointTreeView" />
        /// </summary>
        public IDataPointInfo SelectedDataPointInfo
        {
            get => this.selectedDataPoint;
            set
            {
                this.SetProperty(ref this.selectedDataPoint, value);
                this.RaisePropertyChanged(nameof(this.SelectedDataPointInfo));
            }
        }

        public ICommand OpenDatapointViewCommand { get; private set; }

        /// <inheritdoc/>
        public IList<KeyValuePair<string, string>> TooltipLines => ValueHolderHelper.GetStandardTooltipLines(this.PortViewModel);

        /// <summary>
        /// IDataErrorInfo indexer: only ValueAsShortText is validated, and it fails whenever the
        /// port's source entity is not a data point model.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                // Error is reset on every query so a message for one column does not remain for
                // another.
                this.Error = null;

                if (columnName == nameof(this.ValueAsShortText))
                {
                    if (!(this.PortViewModel.Model.SourceEntity is IDataPointModel))
                    {
                        this.Error = Properties.Resources.NoDataPointSelected;
                    }
                }

                return this.Error;
            }
        }

        /// <summary>
        /// Initializes the data point popup.
        /// </summary>
        /// <param name="isOpen">Indicates whether the popup is opened or closed.<see cref="IDataPointParameterEditorHost"/></param>
        public void InitPopup(bool isOpen)
        {
            // Closing the popup commits the selection; opening it changes nothing.
            if (!isOpen)
            {
                if (this.token != null)
                {
                    this.token.Dispose();
                    this.token = null;
                }

                // A null selection on close keeps the current data point rather than clearing it.
                if (this.SelectedDataPointInfo != null)
                {
                    this.StoreDataPoint(this.SelectedDataPointInfo);
                }
            }
        }

        /// <param name="newValue">The new value to sets</param>
        public void SetValueFromModel(object newValue)
        {
            // The data point is always taken from the port's source entity; newValue is not read.
            this.DataPointModel = this.PortViewModel.Model.SourceEntity as IDataPointModel;

            // Earlier display name listeners are released before a new resolver is registered, so
            // only the latest one updates the texts.
            this.WeakEventListenerCollection.DisposeItemsAndClear();
            this.dataPointDisplayNameResolverFactory.CreateDisplayName(
                this.DataPointModel,
                lv =>
                {
                    ValueAsShortText = lv;
                    ValueAsLongText = ValueAsShortText;
                },
                this);

            // Keeps the tree selection in step with the model so reopening the popup shows the
            // current data point.
            this.SelectedDataPointInfo = this.DataPointModel;
            this.UpdateDataPointConstraints();
        }

        /// <summary>
        /// Stores a data point to the property.
        /// </summary>
        /// <param name="dataPoint"></param>
        public void StoreDataPoint(IDataPointInfo dataPoint)
        {
            this.SelectedDataPointInfo = dataPoint;
            // A null data point clears the source entity and the port value, so no reference to a
            // vanished data point remains.
            if (dataPoint == null)
            {
                this.DataPointModel = null;
                // evacuate the old references if the item has become unavilable.
                this.PortViewModel.Model.SourceEntity = null;
                this.SetValueFunction(null);
            }
            else
            {
                // A data point info that is not an IDataPointModel is still stored as source
                // entity, but DataPointModel becomes null and the factory receives null.
                IDataPointModel dataPointModel = dataPoint as IDataPointModel;
                this.DataPointModel = dataPointModel;

                this.PortViewModel.Model.SourceEntity = dataPoint;
                this.PortViewModel.Model.SourceEntityType = "datapoint";
                this.SetValueFunction(this.PortViewModel.Node.Diagram.DataPointFactory.Create(dataPointModel));
                // Type inference is recalculated because the node's port types can depend on the
                // referenced data point's type.
                TypeInferenceHelper.RecalculateTypeInferenceForNode(this.PortViewModel.Node);
            }
        }

        /// <summary>
        /// Creates a string from a minimum/maximum values.
        /// </summary>
        /// <param name="localvalue"></param>
        /// <param name="boundary"></param>
        /// <returns></returns>
        private static string CreateNumericMetadata(object localvalue, string boundary)
        {
            // Returns null for a missing value, "---" when the value equals the type's named
            // static boundary field, otherwise its ToString text. Example: an Int32 equal to
            // Int32.MaxValue with boundary "MaxValue" gives "---".
            if (localvalue == null)
            {
                return null;
            }

            if (boundary != null)
            {
                var fi = localvalue.GetType().GetField(boundary);
                if (fi != null && fi.GetValue(null).Equals(localvalue))
                {
                    return "---";
                }
            }

            return localvalue.ToString();
        }

        /// <summary>
        /// Executes an opening of a datapoint view
        /// </summary>
        private void ExecuteNavigationToDataPointView()
        {
            this.PortViewModel.Node.Diagram.NavigateToDataPointView(this.PortViewModel.Model.SourceEntity.Id);
        }

        /// <summary>
        /// Gets the allowed access types enum from model.
        /// </summary>
        /// <returns>Allowed access types enum.</returns>
        private DataPointAccess GetDataPointAccess()
        {
            if (this.PortViewModel.Model.Metadata.TryGetValue("AcceptedAccessTypes", out object value) &&
                value is DataPointAccess aValue)
            {
                return aValue;
            }

            return DataPointAccess.None;
        }

        /// <summary>
        /// Determines whether the port accepts a specific access type.
        /// </summary>
        /// <param name="access">The access type to be checked.</param>
        /// <returns>Value indicating whether the port accept the specific access type.</returns>
        private bool PortAccept(DataPointAccess access)
        {
            // None denies all access types; HasFlag(None) alone would return true for every flag.
            if (this.dataPointAccess == DataPointAccess.None)
            {
                return false;
            }

            // WriteReadEvent grants every access type, even one that is not among its flags.
            return this.dataPointAccess == DataPointAccess.WriteReadEvent || this.dataPointAccess.HasFlag(access);
        }

        /// <summary>
        /// Opens up the datapoint view.
        /// </summary>
        private void OpenDatapointView()
        {
            try
            {
                if (ServiceLocator.Current != null)
                {
                    var scope = ServiceLocator.Current.GetInstance<IComponentContext>();
                    if (scope != null)
                    {
                        scope.Resolve<IDataPointContext>().SetContext(
                            newDataPoints =>
                            {
                                // Only the last selected data point is stored; a null result
                                // clears the port through StoreDataPoint.
                                IDataPointModel newDataPoint = newDataPoints.LastOrDefault();
                                this.StoreDataPoint(newDataPoint);
                            },
                            this.selectedDataPoint != null ? DataPointSelectionType.SingleSet : DataPointSelectionType.NoSelection,
                            this.DataPointModel);

                        scope.Resolve<IViewController>().ShowBigDatapointView();
                    }
                }
            }
            catch (Exception)
            {
                // This fails in some tests
            }
        }

        /// <summary>
        /// Handles updates of the value type of the datapoint.
        /// </summary>
        /// <param name="sender">The datapoint that was changed.</param>
        /// <param name="e">The event arguments.</param>
        private void HandleDataPointTypeChange(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                this.PortViewModel.SetValue(this.PortViewModel.Node.Diagram.DataPointFactory.Create(sender as IDataPointModel), true);
            }
            catch (AppDomainUnloadedException)
            {
                // This exception is thrown if the application terminates soon after a data point ceased to exist.
                // (happens sporadically)
            }
        }

        /// <summary>
        /// Updates the minimum and maximum values from the available data point.
        /// </summary>
        private void UpdateDataPointConstraints()
        {
            IDataPointModel dataPointModel = this.PortViewModel.Model.SourceEntity as IDataPointModel;

            // Without a data point the limits become empty; MaxDataPointLength and DefaultValue
            // keep their earlier values.
            if (dataPointModel == null)
            {
                this.MaxDataPointValue = string.Empty;
                this.MinDataPointValue = string.Empty;
                return;
            }

            this.MaxDataPointValue = dataPointModel.Max == null ? "---" : CreateNumericMetadata(dataPointModel.Max, "MaxValue");
            this.MinDataPointValue = dataPointModel.Min == null ? "---" : CreateNumericMetadata(dataPointModel.Min, "MinValue");
            // MaxLen is compared with its type's MaxValue field, so an unlimited length shows as
            // "---" and a null length gives null.
            this.MaxDataPointLength = CreateNumericMetadata(dataPointModel.MaxLen, "MaxValue");

            if (string.IsNullOrEmpty(dataPointModel.DefaultValueInit))
            {
                this.DefaultValue = "---";
                return;
            }

            // Matching is case-insensitive; any mode other than NONE and READONSTART shows the
            // stored default value.
            switch (dataPointModel.DefaultValueInit.ToUpperInvariant())
            {
                case "NONE":
                    this.DefaultValue = "---";
                    break;
                case "READONSTART":
                    this.DefaultValue = Properties.Resources.DefaultValue_ReadOnStart;
                    break;
                default:
                    this.DefaultValue = dataPointModel.DefaultValue == null
                                       ? "---"
                                       : CreateNumericMetadata(dataPointModel.DefaultValue, "MaxValue");
                    break;
            }
        }

        /// <summary>
        /// Updates the <see cref="DataPointLocalization"/>
        /// </summary>
        private void UpdateDataPointLocalization()
        {
            try
            {
                if (ServiceLocator.Current != null)
                {
                    var scope = ServiceLocator.Current.GetInstance<IComponentContext>();
                    if (scope != null)
                    {
                        // The localization view model is built from the current backing field, so
                        // this must run after the value is assigned.
                        this.DataPointLocalization = scope.Resolve<Func<IDataPointModel, IDataPointLocalizationViewModel>>()(this.value);
                    }
                }
            }
            catch (Exception)
            {
                // This exception is thrown if the datapoint is changed.
            }
        }

        private Selsatia.Sollemex.Universal.Mvvm.WeakEventPropertyToken token;

        private readonly DataPointAccess dataPointAccess;
        private readonly List<WeakEventPropertyToken> dataPointTokens;
        private readonly IDataPointDisplayNameResolverFactory dataPointDisplayNameResolverFactory;
        private string defaultValue;
        private string maxDataPointValue;
        private string minDataPointValue;
        private string maxDataPointLength;
        private IDataPointInfo selectedDataPoint;
        private IDataPointModel value;
    }
}
