using System;
using System.Globalization;

using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.ValueEditors;
using Selsatia.Sollemex.Core.Ui.Interfaces.ViewModel;
using Selsatia.Sollemex.Universal.Mvvm;

using Selsatia.Sollemex.Core.DataPoints.ValueEditors;
using System.ComponentModel;

namespace Sollemex.GdsChannels.Common.ViewModels
{
    /// <summary>
    /// A ViewModel for the datapoint control
    /// </summary>
    public class BasicDataPointViewModel : ViewModelBase, IBasicDataPointViewModel
    {
        private readonly EntityReference<IDataPointModel> entityReference;
        private readonly IDefinitionsUrnTransformer definitionsUrnTransformer;

        private IDataPointModel model;
        private object editValue;
        private IValueEditor valueHolder;

        private IDisposable dataPointTypeUrnToken;
        private IDisposable valueTypeUrnToken;

        /// <summary>
        /// Initializes a new instance of the <see cref="BasicDataPointViewModel" /> class.
        /// </summary>
        /// <param name="entityReference">The entity reference.</param>
        /// <param name="definitionsUrnTransformer">The gds data point type urn label transformer.</param>
        /// <exception cref="System.ArgumentNullException">
        /// entityReference
        /// or
        /// definitionsUrnTransformer
        /// </exception>
        public BasicDataPointViewModel(EntityReference<IDataPointModel> entityReference, IDefinitionsUrnTransformer definitionsUrnTransformer)
        {
            if (entityReference == null)
            {
                throw new ArgumentNullException("entityReference");
            }

            if (definitionsUrnTransformer == null)
            {
                throw new ArgumentNullException("definitionsUrnTransformer");
            }

            this.entityReference = entityReference;
            this.definitionsUrnTransformer = definitionsUrnTransformer;

            // The view model follows the reference, so when another entity is loaded into it the
            // model and editor are rebuilt.
            RegisterToken(this.entityReference.AddPropertyChangeHandler(OnObjectChanged, () => this.entityReference.Object));

            model = entityReference.Object;

            // The reference may not be loaded yet; then no model handlers are attached and the
            // editor is built for a null model.
            if (model != null)
            {
                // A change of data point type or value type needs a different editor, so both
                // trigger a rebuild.
                dataPointTypeUrnToken = model.AddPropertyChangeHandler(OnObjectChanged, () => model.Urn);
                valueTypeUrnToken = model.AddPropertyChangeHandler(OnObjectChanged, () => model.ValueTypeUrn);
            }

            ValueHolder = CreateValueHolder(model);
        }

        #region Properties

        /// <summary>
        /// Gets or sets the ValueEditor.
        /// </summary>
        /// <value>
        /// The value holder.
        /// </value>
        public IValueEditor ValueHolder
        {
            get { return valueHolder; }
            set
            {
                SetProperty(ref valueHolder, value);
            }
        }

        /// <summary>
        /// Gets the name of the DataPoint.
        /// </summary>
        /// <value>
        /// The name of the DataPoint.
        /// </value>
        public string DataPointName
        {
            get
            {
                return Model != null ? Model.EntityName : "---";
            }
        }

        /// <summary>
        /// Gets the type of the DataPoint.
        /// </summary>
        /// <value>
        /// The type of the DataPoint.
        /// </value>
        public string DataPointType
        {
            get
            {
                return Model != null ? definitionsUrnTransformer.GetLocalizedValue(Model.Urn) : "---";
            }
        }

        /// <summary>
        /// Gets the read only value.
        /// </summary>
        /// <value>
        /// The read only value.
        /// </value>
        public object ReadOnlyDisplayValue
        {
            get
            {
                // Assumes ValueHolder is set, which the constructor always does.
                return ValueHolder.ValueAsShortText ?? "---";
            }
        }

        /// <summary>
        /// The value for editing
        /// </summary>
        /// <value>
        /// The edit value.
        /// </value>
        public object EditValue
        {
            get
            {
                return editValue;
            }
            set
            {
                SetProperty(ref editValue, value);
            }
        }

        /// <summary>
        /// Gets the DataPoint model.
        /// </summary>
        /// <value>
        /// The DataPoint model.
        /// </value>
        public IDataPointModel Model
        {
            get
            {
                return model;
            }
            private set
            {
                // The old tokens are released only when the model actually changes, so handlers
                // are never attached twice to the same model.
                if (SetProperty(ref model, value))
                {
                    if (dataPointTypeUrnToken != null)
                    {
                        dataPointTypeUrnToken.Dispose();
                    }

                    if (valueTypeUrnToken != null)
                    {
                        valueTypeUrnToken.Dispose();
                    }
                    if (model != null)
                    {
                        dataPointTypeUrnToken = model.AddPropertyChangeHandler(OnObjectChanged, () => model.Urn);
                        valueTypeUrnToken = model.AddPropertyChangeHandler(OnObjectChanged, () => model.ValueTypeUrn);
                    }

                    RaisePropertyChanged(() => DataPointName);
                    RaisePropertyChanged(() => DataPointType);
                    RaisePropertyChanged(() => Tooltip);
                }
            }
        }

        /// <summary>
        /// The data point's name and type
        /// </summary>
        /// <value>
        /// The tool tip.
        /// </value>
        public string Tooltip
        {
            get
            {
                return string.Format(CultureInfo.InvariantCulture, "{0} | {1}", DataPointName, DataPointType);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Save the value of the controller in the model.
        /// </summary>
        /// <param name="value">
        /// Save a value in the ValueHolder and set the read-only property.
        /// </param>
        public void Save(object value)
        {
            // Reference comparison: boxed values that are equal but separate objects still count
            // as a change and are written again.
            if (EditValue != value)
            {
                EditValue = value;

                // The editor is updated before the read-only text is refreshed, so the display
                // shows the new value.
                ValueHolder.SetValueFromModel(value);
                RaisePropertyChanged(() => ReadOnlyDisplayValue);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The token from RegisterToken is not disposed here; only the two model tokens are.
            if (disposing)
            {
                if (dataPointTypeUrnToken != null)
                {
                    dataPointTypeUrnToken.Dispose();
                }
                if (valueTypeUrnToken != null)
                {
                    valueTypeUrnToken.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void OnObjectChanged(object sender, PropertyChangedEventArgs e)
        {
            // The editor is rebuilt on any change, even when the model stays the same, because the
            // type URNs may have changed.
            Model = entityReference.Object;
            ValueHolder = CreateValueHolder(Model);
        }

        private IValueEditor CreateValueHolder(IDataPointModel dataPointModel)
        {
            // The editor reads EditValue and writes back through Save, so edits in the editor go
            // through the same change check.
            var valueHolderLocal = ValueEditorFactory.Create(dataPointModel, () => EditValue, Save);

            try
            {
                // A value the new editor's type cannot take is dropped here; the editor then keeps
                // its default instead of throwing during a type switch.
                valueHolderLocal.SetValueFromModel(EditValue);
            }
            catch (FormatException)
            {
            }
            catch (InvalidCastException)
            {
            }
            catch (OverflowException)
            {
            }

            return valueHolderLocal;
        }

        #endregion Methods
    }
}
