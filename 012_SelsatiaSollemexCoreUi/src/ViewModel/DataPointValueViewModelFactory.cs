/*
 * Picks and builds the typed editor view model for one data point value, keyed on the data point's
 * value type URN. Every editor reads and writes viewModel.DataPointValueModel.Value through
 * lambdas that capture the scene view model, so each read sees the model's current value, not a
 * copy taken at creation. The numeric URNs pass the raw string through and take their bounds from
 * DataPointModel.Min and Max, falling back to the full range of the target type. Binary, Date,
 * DateTime and Time convert between the string and a typed value with helpers from the base
 * factory. Every editor is nullable, hides its reset button and gets the scene's save and reset
 * commands. A URN that matches no case falls back to a plain text editor.
 */
using Selsatia.Sollemex.Universal.Mvvm;
using System;
using System.Windows;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Functions;
using Selsatia.Sollemex.Core.Ui;

namespace Selsatia.Sollemex.Core.Ui.ViewModel
{
    public class DataPointValueViewModelFactory : TypedRepresentationViewModelFactoryBase, IDataPointValueViewModelFactory
    {
        #region Methods

        /// <summary>
        /// viewModel and its DataPointModel must not be null, because ValueTypeUrn is read from
        /// them directly.
        /// </summary>
        public ITypedRepresentationViewModel Create(ISceneDataPointViewModel viewModel)
        {
            // Matching is an exact, case-sensitive string comparison. A null URN, or one not
            // listed, goes to the default branch.
            switch (viewModel.DataPointModel.ValueTypeUrn)
            {
                case "de.selsatia.schema.valuetypes.String":

                    // The string passes through unchanged in both directions.
                    // observableModelProperty resolves to the name "Value", which the base
                    // receives together with DataPointValueModel; every branch passes this same
                    // pair.
                    return new StringRepresentationViewModel(
                        getModelValue: () => viewModel.DataPointValueModel.Value,
                        setModelvalue: value => viewModel.DataPointValueModel.Value = value,
                        saveCommand: viewModel.SaveCommand,
                        resetCommand: viewModel.ResetCommand,
                        model: viewModel.DataPointValueModel,
                        observableModelProperty: Prism.Mvvm.PropertySupport.ExtractPropertyName(() => viewModel.DataPointValueModel.Value),
                        isNullable: true,
                        resetButtonVisibility: Visibility.Collapsed,
                        representation: "textBox")
                    {
                        // The object initializer runs after the constructor, so these assignments
                        // are applied on top of the commands already passed as arguments. Every
                        // branch repeats them.
                        SaveCommand = viewModel.SaveCommand,
                        ResetCommand = viewModel.ResetCommand,
                    };

                case "de.selsatia.schema.valuetypes.Binary":

                    // The model holds a string, while BoolRepresentationViewModel works with
                    // bool?. ReceiveBoolFromString and ReceiveStringFromBool therefore convert on
                    // every read and write, including the getter call the editor makes to check
                    // whether a value changed.
                    return new BoolRepresentationViewModel(
                        getModelValue: () => this.ReceiveBoolFromString(viewModel.DataPointValueModel.Value),
                        setModelvalue: value => viewModel.DataPointValueModel.Value = this.ReceiveStringFromBool(value),
                        saveCommand: viewModel.SaveCommand,
                        resetCommand: viewModel.ResetCommand,
                        model: viewModel.DataPointValueModel,
                        observableModelProperty: Prism.Mvvm.PropertySupport.ExtractPropertyName(() => viewModel.DataPointValueModel.Value),
                        isNullable: true,
                        resetButtonVisibility: Visibility.Collapsed,
                        representation: "toggleButton")
                    {
                        SaveCommand = viewModel.SaveCommand,
                        ResetCommand = viewModel.ResetCommand,
                    };

                case "de.selsatia.schema.valuetypes.Byte":

                    // When Min or Max is null, the byte range 0 to 255 is used. A configured bound
                    // goes through Convert.ToByte, so a bound that does not fit a byte throws here
                    // when the editor is created.
                    return new ByteRepresentationViewModel(
                        getModelValue: () => viewModel.DataPointValueModel.Value,
                        setModelvalue: value => viewModel.DataPointValueModel.Value = value,
                        saveCommand: viewModel.SaveCommand,
                        resetCommand: viewModel.ResetCommand,
                        model: viewModel.DataPointValueModel,
                        observableModelProperty: Prism.Mvvm.PropertySupport.ExtractPropertyName(() => viewModel.DataPointValueModel.Value),
                        isNullable: true,
                        minValue: Convert.ToByte(viewModel?.DataPointModel.Min ?? Byte.MinValue),
                        maxValue: Convert.ToByte(viewModel?.DataPointModel.Max ?? Byte.MaxValue),
                        resetButtonVisibility: Visibility.Collapsed,
                        representation: "integerTextBox")
                    {
                        SaveCommand = viewModel.SaveCommand,
                        ResetCommand = viewModel.ResetCommand,
                    };

                case "de.selsatia.schema.valuetypes.Float":

                    // An unset bound falls back to Double.MinValue or Double.MaxValue, the most
                    // negative and most positive doubles, so the field is in effect unbounded.
                    return new DoubleRepresentationViewModel(
                        getModelValue: () => viewModel.DataPointValueModel.Value,
                        setModelvalue: value => viewModel.DataPointValueModel.Value = value,
                        saveCommand: viewModel.SaveCommand,
                        resetCommand: viewModel.ResetCommand,
                        model: viewModel.DataPointValueModel,
                        observableModelProperty: Prism.Mvvm.PropertySupport.ExtractPropertyName(() => viewModel.DataPointValueModel.Value),
                        isNullable: true,
                        minValue: Convert.ToDouble(viewModel?.DataPointModel.Min ?? Double.MinValue),
                        maxValue: Convert.ToDouble(viewModel?.DataPointModel.Max ?? Double.MaxValue),
                        resetButtonVisibility: Visibility.Collapsed,
                        representation: "floatTextBox")
                    {
                        SaveCommand = viewModel.SaveCommand,
                        ResetCommand = viewModel.ResetCommand,
                    };

                case "de.selsatia.schema.valuetypes.Integer":

                    // Integer uses 32-bit signed bounds. For example, Min null and Max 100 give a
                    // range from Int32.MinValue to 100.
                    return new IntRepresentationViewModel(
                        getModelValue: () => viewModel.DataPointValueModel.Value,
                        setModelvalue: value => viewModel.DataPointValueModel.Value = value,
                        saveCommand: viewModel.SaveCommand,
                        resetCommand: viewModel.ResetCommand,
                        model: viewModel.DataPointValueModel,
                        observableModelProperty: Prism.Mvvm.PropertySupport.ExtractPropertyName(() => viewModel.DataPointValueModel.Value),
                        isNullable: true,
                        resetButtonVisibility: Visibility.Collapsed,
                        minValue: Convert.ToInt32(viewModel?.DataPointModel.Min ?? Int32.MinValue),
                        maxValue: Convert.ToInt32(viewModel?.DataPointModel.Max ?? Int32.MaxValue),
                        representation: "integerTextBox")
                    {
                        SaveCommand = viewModel.SaveCommand,
                        ResetCommand = viewModel.ResetCommand,
                    };

                case "de.selsatia.schema.valuetypes.Int64":

                    // Int64 follows the same pattern with 64-bit signed bounds, converted with
                    // Convert.ToInt64.
                    return new LongRepresentationViewModel(
                        getModelValue: () => viewModel.DataPointValueModel.Value,
                        setModelvalue: value => viewModel.DataPointValueModel.Value = value,
                        saveCommand: viewModel.SaveCommand,
                        resetCommand: viewModel.ResetCommand,
                        model: viewModel.DataPointValueModel,
                        observableModelProperty: Prism.Mvvm.PropertySupport.ExtractPropertyName(() => viewModel.DataPointValueModel.Value),
                        isNullable: true,
                        resetButtonVisibility: Visibility.Collapsed,
                        minValue: Convert.ToInt64(viewModel?.DataPointModel.Min ?? Int64.MinValue),
                        maxValue: Convert.ToInt64(viewModel?.DataPointModel.Max ?? Int64.MaxValue),
                        representation: "integerTextBox")
                    {
                        SaveCommand = viewModel.SaveCommand,
                        ResetCommand = viewModel.ResetCommand,
                    };

                case "de.selsatia.schema.valuetypes.Word":

                    // Word is edited as an unsigned 16-bit value, with a default range of 0 to
                    // 65535.
                    return new UShortRepresentationViewModel(
                        getModelValue: () => viewModel.DataPointValueModel.Value,
                        setModelvalue: value => viewModel.DataPointValueModel.Value = value,
                        saveCommand: viewModel.SaveCommand,
                        resetCommand: viewModel.ResetCommand,
                        model: viewModel.DataPointValueModel,
                        observableModelProperty: Prism.Mvvm.PropertySupport.ExtractPropertyName(() => viewModel.DataPointValueModel.Value),
                        isNullable: true,
                        minValue: Convert.ToUInt16(viewModel?.DataPointModel.Min ?? UInt16.MinValue),
                        maxValue: Convert.ToUInt16(viewModel?.DataPointModel.Max ?? UInt16.MaxValue),
                        resetButtonVisibility: Visibility.Collapsed,
                        representation: "integerTextBox")
                    {
                        SaveCommand = viewModel.SaveCommand,
                        ResetCommand = viewModel.ResetCommand,
                    };

                case "de.selsatia.schema.valuetypes.DWord":

                    // DWord is edited as an unsigned 32-bit value, with a default range of 0 to
                    // 4294967295.
                    return new UIntRepresentationViewModel(
                        getModelValue: () => viewModel.DataPointValueModel.Value,
                        setModelvalue: value => viewModel.DataPointValueModel.Value = value,
                        saveCommand: viewModel.SaveCommand,
                        resetCommand: viewModel.ResetCommand,
                        model: viewModel.DataPointValueModel,
                        observableModelProperty: Prism.Mvvm.PropertySupport.ExtractPropertyName(() => viewModel.DataPointValueModel.Value),
                        isNullable: true,
                        minValue: Convert.ToUInt32(viewModel?.DataPointModel.Min ?? UInt32.MinValue),
                        maxValue: Convert.ToUInt32(viewModel?.DataPointModel.Max ?? UInt32.MaxValue),
                        resetButtonVisibility: Visibility.Collapsed,
                        representation: "integerTextBox")
                    {
                        SaveCommand = viewModel.SaveCommand,
                        ResetCommand = viewModel.ResetCommand,
                    };

                case "de.selsatia.schema.valuetypes.QWord":

                    // QWord is edited as an unsigned 64-bit value. The default range starts at 0,
                    // so a negative configured Min cannot be converted and throws.
                    return new ULongRepresentationViewModel(
                        getModelValue: () => viewModel.DataPointValueModel.Value,
                        setModelvalue: value => viewModel.DataPointValueModel.Value = value,
                        saveCommand: viewModel.SaveCommand,
                        resetCommand: viewModel.ResetCommand,
                        model: viewModel.DataPointValueModel,
                        observableModelProperty: Prism.Mvvm.PropertySupport.ExtractPropertyName(() => viewModel.DataPointValueModel.Value),
                        isNullable: true,
                        minValue: Convert.ToUInt64(viewModel?.DataPointModel.Min ?? UInt64.MinValue),
                        maxValue: Convert.ToUInt64(viewModel?.DataPointModel.Max ?? UInt64.MaxValue),
                        resetButtonVisibility: Visibility.Collapsed,
                        representation: "integerTextBox")
                    {
                        SaveCommand = viewModel.SaveCommand,
                        ResetCommand = viewModel.ResetCommand,
                    };

                case "de.selsatia.schema.valuetypes.Date":

                    // Date and DateTime share the same DateTime conversion pair. They differ only
                    // in the editor type and in the datePicker versus dateTimePicker
                    // representation.
                    return new DateRepresentationViewModel(
                        getModelValue: () => this.ReceiveDateTimeFromString(viewModel.DataPointValueModel.Value),
                        setModelvalue: value => viewModel.DataPointValueModel.Value = this.ReceiveStringFromDateTime(value),
                        saveCommand: viewModel.SaveCommand,
                        resetCommand: viewModel.ResetCommand,
                        model: viewModel.DataPointValueModel,
                        observableModelProperty: Prism.Mvvm.PropertySupport.ExtractPropertyName(() => viewModel.DataPointValueModel.Value),
                        isNullable: true,
                        resetButtonVisibility: Visibility.Collapsed,
                        representation: "datePicker")
                    {
                        SaveCommand = viewModel.SaveCommand,
                        ResetCommand = viewModel.ResetCommand,
                    };

                case "de.selsatia.schema.valuetypes.DateTime":

                    // Uses the same string-to-DateTime conversion as the Date case above, but with
                    // the dateTimePicker representation.
                    return new DateTimeRepresentationViewModel(
                        getModelValue: () => this.ReceiveDateTimeFromString(viewModel.DataPointValueModel.Value),
                        setModelvalue: value => viewModel.DataPointValueModel.Value = this.ReceiveStringFromDateTime(value),
                        saveCommand: viewModel.SaveCommand,
                        resetCommand: viewModel.ResetCommand,
                        model: viewModel.DataPointValueModel,
                        observableModelProperty: Prism.Mvvm.PropertySupport.ExtractPropertyName(() => viewModel.DataPointValueModel.Value),
                        isNullable: true,
                        resetButtonVisibility: Visibility.Collapsed,
                        representation: "dateTimePicker")
                    {
                        SaveCommand = viewModel.SaveCommand,
                        ResetCommand = viewModel.ResetCommand,
                    };

                case "de.selsatia.schema.valuetypes.Time":

                    // Time turns the string into a TimeSpan with ReceiveTimeSpanFromString,
                    // whereas the TimeSpan case below gives the raw string to its editor.
                    return new TimeRepresentationViewModel(
                        getModelValue: () => this.ReceiveTimeSpanFromString(viewModel.DataPointValueModel.Value),
                        setModelvalue: value => viewModel.DataPointValueModel.Value = this.ReceiveStringFromTimeSpan(value),
                        saveCommand: viewModel.SaveCommand,
                        resetCommand: viewModel.ResetCommand,
                        model: viewModel.DataPointValueModel,
                        observableModelProperty: Prism.Mvvm.PropertySupport.ExtractPropertyName(() => viewModel.DataPointValueModel.Value),
                        isNullable: true,
                        resetButtonVisibility: Visibility.Collapsed,
                        representation: "timeSelection")
                    {
                        SaveCommand = viewModel.SaveCommand,
                        ResetCommand = viewModel.ResetCommand,
                    };


                case "de.selsatia.schema.valuetypes.TimeSpan":

                    // Passes the string unchanged, leaving any parsing to
                    // TimeSpanRepresentationViewModel.
                    return new TimeSpanRepresentationViewModel(
                    getModelValue: () => viewModel.DataPointValueModel.Value,
                    setModelvalue: value => viewModel.DataPointValueModel.Value = value,
                    saveCommand: viewModel.SaveCommand,
                    resetCommand: viewModel.ResetCommand,
                    model: viewModel.DataPointValueModel,
                    observableModelProperty: Prism.Mvvm.PropertySupport.ExtractPropertyName(() => viewModel.DataPointValueModel.Value),
                    isNullable: true,
                    resetButtonVisibility: Visibility.Collapsed,
                    representation: "timeSpanSelection")
                    {
                        SaveCommand = viewModel.SaveCommand,
                        ResetCommand = viewModel.ResetCommand,
                    };


                // Any other URN, including null, gets the same text editor as the String case, so
                // unknown value types stay editable as raw text.
                default:
                    return new StringRepresentationViewModel(
                      getModelValue: () => viewModel.DataPointValueModel.Value,
                      setModelvalue: value => viewModel.DataPointValueModel.Value = value,
                      saveCommand: viewModel.SaveCommand,
                      resetCommand: viewModel.ResetCommand,
                      model: viewModel.DataPointValueModel,
                      observableModelProperty: Prism.Mvvm.PropertySupport.ExtractPropertyName(() => viewModel.DataPointValueModel.Value),
                      isNullable: true,
                      resetButtonVisibility: Visibility.Collapsed,
                      representation: "textBox")
                    {
                        SaveCommand = viewModel.SaveCommand,
                        ResetCommand = viewModel.ResetCommand,
                    };
            }
        }
        #endregion Methods
    }


}
