/*
 * Builds editor view models for a scene data point configuration, one per edited property: Value,
 * ExitValue, Delay and ExitDelay. The value methods choose a view model type by matching the data
 * point type URN string. Each view model gets a getter lambda and a setter lambda that close over
 * the same sceneConfiguration object, so edits go straight into that object. Bool, date and time
 * conversions go through string helpers called without qualification, which come from the base
 * class. Numeric types also get lower and upper bounds, taken from the optional data point info or
 * from the full range of the numeric type.
 */
namespace Selsatia.Sollemex.Core.Ui.ViewModel
{
  using System;
  using System.Windows;
  using System.Windows.Input;

  using Selsatia.Sollemex.Core.Contracts;
  using Selsatia.Sollemex.Core.Contracts.DataPoints;
  using Selsatia.Sollemex.Core.Contracts.Functions;

  /// <summary>
  /// Holds no state of its own, so one instance can serve any number of configurations. Every view
  /// model it returns carries the caller's save and reset commands twice: once as constructor
  /// arguments and again through the object initializer. The initializer runs after the
  /// constructor, so the SaveCommand and ResetCommand properties end up holding the passed commands
  /// whatever the constructor does with them.
  /// </summary>
  public class SceneDpConfigValuesViewModelFactory : TypedRepresentationViewModelFactoryBase, ISceneDpConfigValuesViewModelFactory
  {
    /// <summary>
    /// Returns an editor bound to sceneConfiguration.Value. The lambdas read and write the property
    /// each time they are called, not once at creation, so they always see the current value. This
    /// method does not check sceneConfiguration for null; the lambdas dereference it whenever they
    /// run. dataPointModel is used only by the numeric cases, for their bounds.
    /// </summary>
    public ITypedRepresentationViewModel CreateValue(
      ISceneDataPointConfiguration sceneConfiguration,
      string dataPointTypeUrn,
      ICommand saveCommand,
      ICommand resetCommand,
      IDataPointInfo dataPointModel = null)
    {
      // Matching is exact and case-sensitive on the whole URN. A URN that differs only in letter
      // case, and a null URN, both fall through to the default text editor.
      switch (dataPointTypeUrn)
      {
        // String values are stored as they are, with no conversion and no bounds.
        case "de.selsatia.schema.valuetypes.String":
          return new StringRepresentationViewModel(
            () => sceneConfiguration.Value,
            value => sceneConfiguration.Value = value,
            saveCommand,
            resetCommand,
            sceneConfiguration,
            nameof(ISceneDataPointConfiguration.Value),
            Visibility.Collapsed,
            true,
            "textBox") { SaveCommand = saveCommand, ResetCommand = resetCommand };
        // The toggle works on a bool, but the configuration stores a string. The getter parses the
        // stored text with ReceiveBoolFromString, and the setter writes the bool back as text with
        // ReceiveStringFromBool.
        case "de.selsatia.schema.valuetypes.Binary":
          return new BoolRepresentationViewModel(
            () => ReceiveBoolFromString(sceneConfiguration.Value),
            value => sceneConfiguration.Value = ReceiveStringFromBool(value),
            saveCommand,
            resetCommand,
            sceneConfiguration,
            nameof(ISceneDataPointConfiguration.Value),
            Visibility.Collapsed,
            true,
            "toggleButton") { SaveCommand = saveCommand, ResetCommand = resetCommand };
        // When dataPointModel is null, or gives no Min or Max, the bounds fall back to 0 and 255,
        // the full byte range. Convert.ToByte raises OverflowException if a supplied bound lies
        // outside 0 to 255. For example, a Max of 300 makes this method throw before any view
        // model is built.
        case "de.selsatia.schema.valuetypes.Byte":
          return new ByteRepresentationViewModel(
            () => sceneConfiguration.Value,
            value => sceneConfiguration.Value = value,
            saveCommand,
            resetCommand,
            sceneConfiguration,
            nameof(ISceneDataPointConfiguration.Value),
            Visibility.Collapsed,
            true,
            Convert.ToByte(dataPointModel?.Min ?? 0),
            Convert.ToByte(dataPointModel?.Max ?? byte.MaxValue),
            "integerTextBox") { SaveCommand = saveCommand, ResetCommand = resetCommand };
        // double.MinValue is the most negative double, about -1.8e308, not the smallest positive
        // one. With no model, the range is therefore effectively unbounded in both directions.
        case "de.selsatia.schema.valuetypes.Float":
          return new DoubleRepresentationViewModel(
            () => sceneConfiguration.Value,
            value => sceneConfiguration.Value = value,
            saveCommand,
            resetCommand,
            sceneConfiguration,
            nameof(ISceneDataPointConfiguration.Value),
            Visibility.Collapsed,
            true,
            Convert.ToDouble(dataPointModel?.Min ?? double.MinValue) ,
            Convert.ToDouble(dataPointModel?.Max ?? double.MaxValue),
            "floatTextBox") { SaveCommand = saveCommand, ResetCommand = resetCommand };
        // Without model bounds the range is int.MinValue to int.MaxValue. Convert.ToInt32 raises
        // OverflowException for a supplied bound beyond that range, such as 3000000000.
        case "de.selsatia.schema.valuetypes.Integer":
          return new IntRepresentationViewModel(
            () => sceneConfiguration.Value,
            value => sceneConfiguration.Value = value,
            saveCommand,
            resetCommand,
            sceneConfiguration,
            nameof(ISceneDataPointConfiguration.Value),
            Visibility.Collapsed,
            true,
            Convert.ToInt32(dataPointModel?.Min ?? int.MinValue),
            Convert.ToInt32(dataPointModel?.Max ?? int.MaxValue),
            "integerTextBox") { SaveCommand = saveCommand, ResetCommand = resetCommand };
        // Int64 data points use long bounds and fall back to long.MinValue and long.MaxValue when
        // the model gives none.
        case "de.selsatia.schema.valuetypes.Int64":
          return new LongRepresentationViewModel(
            () => sceneConfiguration.Value,
            value => sceneConfiguration.Value = value,
            saveCommand,
            resetCommand,
            sceneConfiguration,
            nameof(ISceneDataPointConfiguration.Value),
            Visibility.Collapsed,
            true,
            Convert.ToInt64(dataPointModel?.Min ?? long.MinValue),
            Convert.ToInt64(dataPointModel?.Max ?? long.MaxValue),
            "integerTextBox") { SaveCommand = saveCommand, ResetCommand = resetCommand };
        // Word is edited as an unsigned 16-bit value, so the default range is 0 to 65535. A
        // negative Min from the model makes Convert.ToUInt16 throw OverflowException.
        case "de.selsatia.schema.valuetypes.Word":
          return new UShortRepresentationViewModel(
            () => sceneConfiguration.Value,
            value => sceneConfiguration.Value = value,
            saveCommand,
            resetCommand,
            sceneConfiguration,
            nameof(ISceneDataPointConfiguration.Value),
            Visibility.Collapsed,
            true,
            Convert.ToUInt16(dataPointModel?.Min ?? ushort.MinValue),
            Convert.ToUInt16(dataPointModel?.Max ?? ushort.MaxValue),
            "integerTextBox") { SaveCommand = saveCommand, ResetCommand = resetCommand };
        // DWord is edited as an unsigned 32-bit value with a default range of 0 to 4294967295.
        // Negative model bounds throw OverflowException in Convert.ToUInt32.
        case "de.selsatia.schema.valuetypes.DWord":
          return new UIntRepresentationViewModel(
            () => sceneConfiguration.Value,
            value => sceneConfiguration.Value = value,
            saveCommand,
            resetCommand,
            sceneConfiguration,
            nameof(ISceneDataPointConfiguration.Value),
            Visibility.Collapsed,
            true,
            Convert.ToUInt32(dataPointModel?.Min ?? uint.MinValue),
            Convert.ToUInt32(dataPointModel?.Max ?? uint.MaxValue),
            "integerTextBox") { SaveCommand = saveCommand, ResetCommand = resetCommand };
        // QWord is edited as an unsigned 64-bit value with a default range of 0 to ulong.MaxValue.
        // Negative model bounds throw OverflowException in Convert.ToUInt64.
        case "de.selsatia.schema.valuetypes.QWord":
          return new ULongRepresentationViewModel(
            () => sceneConfiguration.Value,
            value => sceneConfiguration.Value = value,
            saveCommand,
            resetCommand,
            sceneConfiguration,
            nameof(ISceneDataPointConfiguration.Value),
            Visibility.Collapsed,
            true,
            Convert.ToUInt64(dataPointModel?.Min ?? ulong.MinValue),
            Convert.ToUInt64(dataPointModel?.Max ?? ulong.MaxValue),
            "integerTextBox") { SaveCommand = saveCommand, ResetCommand = resetCommand };
        // Date and DateTime use the same pair of DateTime string helpers and differ only in view
        // model type and trailing string argument. The stored text must therefore use whatever
        // format those helpers read and write.
        case "de.selsatia.schema.valuetypes.Date":
          return new DateRepresentationViewModel(
            () => ReceiveDateTimeFromString(sceneConfiguration.Value),
            value => sceneConfiguration.Value = ReceiveStringFromDateTime(value),
            saveCommand,
            resetCommand,
            sceneConfiguration,
            nameof(ISceneDataPointConfiguration.Value),
            Visibility.Collapsed,
            true,
            "datePicker") { SaveCommand = saveCommand, ResetCommand = resetCommand };
        // The stored text goes through the same DateTime round trip as the Date case above.
        case "de.selsatia.schema.valuetypes.DateTime":
          return new DateTimeRepresentationViewModel(
            () => ReceiveDateTimeFromString(sceneConfiguration.Value),
            value => sceneConfiguration.Value = ReceiveStringFromDateTime(value),
            saveCommand,
            resetCommand,
            sceneConfiguration,
            nameof(ISceneDataPointConfiguration.Value),
            Visibility.Collapsed,
            true,
            "dateTimePicker") { SaveCommand = saveCommand, ResetCommand = resetCommand };
        // Time is converted through the TimeSpan string helpers. The TimeSpan case below, by
        // contrast, hands the raw string straight to its view model.
        case "de.selsatia.schema.valuetypes.Time":
          return new TimeRepresentationViewModel(
            () => ReceiveTimeSpanFromString(sceneConfiguration.Value),
            value => sceneConfiguration.Value = ReceiveStringFromTimeSpan(value),
            saveCommand,
            resetCommand,
            sceneConfiguration,
            nameof(ISceneDataPointConfiguration.Value),
            Visibility.Collapsed,
            true,
            "timeSelection") { SaveCommand = saveCommand, ResetCommand = resetCommand };
        // No conversion here; TimeSpanRepresentationViewModel receives and returns the stored
        // string itself.
        case "de.selsatia.schema.valuetypes.TimeSpan":
          return new TimeSpanRepresentationViewModel(
            () => sceneConfiguration.Value,
            value => sceneConfiguration.Value = value,
            saveCommand,
            resetCommand,
            sceneConfiguration,
            nameof(ISceneDataPointConfiguration.Value),
            Visibility.Collapsed,
            true,
            "timeSpanSelection") { SaveCommand = saveCommand, ResetCommand = resetCommand };
        // Any URN not listed above gets a plain text editor, so no type makes this method throw or
        // return null.
        default:
          return new StringRepresentationViewModel(
            () => sceneConfiguration.Value,
            value => sceneConfiguration.Value = value,
            saveCommand,
            resetCommand,
            sceneConfiguration,
            nameof(ISceneDataPointConfiguration.Value),
            Visibility.Collapsed,
            true,
            "textBox") { SaveCommand = saveCommand, ResetCommand = resetCommand };
      }
    }

    /// <summary>
    /// The Delay editor ignores the data point type. It always uses an unsigned 32-bit view model
    /// with fixed bounds 0 and 60, and it takes no dataPointModel, so those limits cannot be
    /// changed per data point. The nameof argument must name the same property that the lambdas
    /// read and write.
    /// </summary>
    public ITypedRepresentationViewModel CreateDelay(
      ISceneDataPointConfiguration sceneConfiguration,
      ICommand saveCommand,
      ICommand resetCommand) => new UIntRepresentationViewModel(
        () => sceneConfiguration.Delay,
        value => sceneConfiguration.Delay = value,
        saveCommand,
        resetCommand,
        sceneConfiguration,
        nameof(ISceneDataPointConfiguration.Delay),
        Visibility.Collapsed,
        true,
        0,
        60,
        "integerTextBox") { SaveCommand = saveCommand, ResetCommand = resetCommand };

    /// <summary>
    /// Mirrors CreateValue case for case, but binds every editor to sceneConfiguration.ExitValue
    /// instead of Value. The type list, bounds and conversions are the same in both methods. A type
    /// added to or changed in one switch must be changed the same way in the other, or entry and
    /// exit values of the same data point will be edited differently.
    /// </summary>
    public ITypedRepresentationViewModel CreateExitValue(
      ISceneDataPointConfiguration sceneConfiguration,
      string dataPointTypeUrn,
      ICommand saveCommand,
      ICommand resetCommand,
      IDataPointInfo dataPointModel = null)
    {
      // Uses the same exact, case-sensitive matching as CreateValue. A null or unknown URN reaches
      // the default text editor.
      switch (dataPointTypeUrn)
      {
        case "de.selsatia.schema.valuetypes.String":
          return new StringRepresentationViewModel(
            () => sceneConfiguration.ExitValue,
            value => sceneConfiguration.ExitValue = value,
            saveCommand,
            resetCommand,
            sceneConfiguration,
            nameof(ISceneDataPointConfiguration.ExitValue),
            Visibility.Collapsed,
            true,
            "textBox") { SaveCommand = saveCommand, ResetCommand = resetCommand };
        // The exit value is also stored as text, converted to and from bool by the same helpers as
        // in CreateValue.
        case "de.selsatia.schema.valuetypes.Binary":
          return new BoolRepresentationViewModel(
            () => ReceiveBoolFromString(sceneConfiguration.ExitValue),
            value => sceneConfiguration.ExitValue = ReceiveStringFromBool(value),
            saveCommand,
            resetCommand,
            sceneConfiguration,
            nameof(ISceneDataPointConfiguration.ExitValue),
            Visibility.Collapsed,
            true,
            "toggleButton") { SaveCommand = saveCommand, ResetCommand = resetCommand };
        // Byte bounds fall back to 0 and 255 when there is no model, and out-of-range model bounds
        // throw OverflowException, just as in CreateValue.
        case "de.selsatia.schema.valuetypes.Byte":
          return new ByteRepresentationViewModel(
            () => sceneConfiguration.ExitValue,
            value => sceneConfiguration.ExitValue = value,
            saveCommand,
            resetCommand,
            sceneConfiguration,
            nameof(ISceneDataPointConfiguration.ExitValue),
            Visibility.Collapsed,
            true,
            Convert.ToByte(dataPointModel?.Min ?? 0),
            Convert.ToByte(dataPointModel?.Max ?? byte.MaxValue),
            "integerTextBox") { SaveCommand = saveCommand, ResetCommand = resetCommand };
        // Without a model the range runs from double.MinValue to double.MaxValue, so it is
        // effectively unbounded.
        case "de.selsatia.schema.valuetypes.Float":
          return new DoubleRepresentationViewModel(
            () => sceneConfiguration.ExitValue,
            value => sceneConfiguration.ExitValue = value,
            saveCommand,
            resetCommand,
            sceneConfiguration,
            nameof(ISceneDataPointConfiguration.ExitValue),
            Visibility.Collapsed,
            true,
            Convert.ToDouble(dataPointModel?.Min ?? double.MinValue) ,
            Convert.ToDouble(dataPointModel?.Max ?? double.MaxValue),
            "floatTextBox") { SaveCommand = saveCommand, ResetCommand = resetCommand };
        // Convert.ToInt32 throws for model bounds outside the int range, which stops creation of
        // the exit value editor.
        case "de.selsatia.schema.valuetypes.Integer":
          return new IntRepresentationViewModel(
            () => sceneConfiguration.ExitValue,
            value => sceneConfiguration.ExitValue = value,
            saveCommand,
            resetCommand,
            sceneConfiguration,
            nameof(ISceneDataPointConfiguration.ExitValue),
            Visibility.Collapsed,
            true,
            Convert.ToInt32(dataPointModel?.Min ?? int.MinValue),
            Convert.ToInt32(dataPointModel?.Max ?? int.MaxValue),
            "integerTextBox") { SaveCommand = saveCommand, ResetCommand = resetCommand };
        case "de.selsatia.schema.valuetypes.Int64":
          return new LongRepresentationViewModel(
            () => sceneConfiguration.ExitValue,
            value => sceneConfiguration.ExitValue = value,
            saveCommand,
            resetCommand,
            sceneConfiguration,
            nameof(ISceneDataPointConfiguration.ExitValue),
            Visibility.Collapsed,
            true,
            Convert.ToInt64(dataPointModel?.Min ?? long.MinValue),
            Convert.ToInt64(dataPointModel?.Max ?? long.MaxValue),
            "integerTextBox") { SaveCommand = saveCommand, ResetCommand = resetCommand };
        // The unsigned cases here and below reject negative model bounds with OverflowException,
        // the same as in CreateValue.
        case "de.selsatia.schema.valuetypes.Word":
          return new UShortRepresentationViewModel(
            () => sceneConfiguration.ExitValue,
            value => sceneConfiguration.ExitValue = value,
            saveCommand,
            resetCommand,
            sceneConfiguration,
            nameof(ISceneDataPointConfiguration.ExitValue),
            Visibility.Collapsed,
            true,
            Convert.ToUInt16(dataPointModel?.Min ?? ushort.MinValue),
            Convert.ToUInt16(dataPointModel?.Max ?? ushort.MaxValue),
            "integerTextBox") { SaveCommand = saveCommand, ResetCommand = resetCommand };
        case "de.selsatia.schema.valuetypes.DWord":
          return new UIntRepresentationViewModel(
            () => sceneConfiguration.ExitValue,
            value => sceneConfiguration.ExitValue = value,
            saveCommand,
            resetCommand,
            sceneConfiguration,
            nameof(ISceneDataPointConfiguration.ExitValue),
            Visibility.Collapsed,
            true,
            Convert.ToUInt32(dataPointModel?.Min ?? uint.MinValue),
            Convert.ToUInt32(dataPointModel?.Max ?? uint.MaxValue),
            "integerTextBox") { SaveCommand = saveCommand, ResetCommand = resetCommand };
        case "de.selsatia.schema.valuetypes.QWord":
          return new ULongRepresentationViewModel(
            () => sceneConfiguration.ExitValue,
            value => sceneConfiguration.ExitValue = value,
            saveCommand,
            resetCommand,
            sceneConfiguration,
            nameof(ISceneDataPointConfiguration.ExitValue),
            Visibility.Collapsed,
            true,
            Convert.ToUInt64(dataPointModel?.Min ?? ulong.MinValue),
            Convert.ToUInt64(dataPointModel?.Max ?? ulong.MaxValue),
            "integerTextBox") { SaveCommand = saveCommand, ResetCommand = resetCommand };
        // Date and DateTime exit values round-trip through the same DateTime string helpers as
        // entry values. Changing the format there affects both properties.
        case "de.selsatia.schema.valuetypes.Date":
          return new DateRepresentationViewModel(
            () => ReceiveDateTimeFromString(sceneConfiguration.ExitValue),
            value => sceneConfiguration.ExitValue = ReceiveStringFromDateTime(value),
            saveCommand,
            resetCommand,
            sceneConfiguration,
            nameof(ISceneDataPointConfiguration.ExitValue),
            Visibility.Collapsed,
            true,
            "datePicker") { SaveCommand = saveCommand, ResetCommand = resetCommand };
        case "de.selsatia.schema.valuetypes.DateTime":
          return new DateTimeRepresentationViewModel(
            () => ReceiveDateTimeFromString(sceneConfiguration.ExitValue),
            value => sceneConfiguration.ExitValue = ReceiveStringFromDateTime(value),
            saveCommand,
            resetCommand,
            sceneConfiguration,
            nameof(ISceneDataPointConfiguration.ExitValue),
            Visibility.Collapsed,
            true,
            "dateTimePicker") { SaveCommand = saveCommand, ResetCommand = resetCommand };
        // Like the Time case in CreateValue, this converts through TimeSpan helpers, while the
        // TimeSpan case after it passes the string through unchanged.
        case "de.selsatia.schema.valuetypes.Time":
          return new TimeRepresentationViewModel(
            () => ReceiveTimeSpanFromString(sceneConfiguration.ExitValue),
            value => sceneConfiguration.ExitValue = ReceiveStringFromTimeSpan(value),
            saveCommand,
            resetCommand,
            sceneConfiguration,
            nameof(ISceneDataPointConfiguration.ExitValue),
            Visibility.Collapsed,
            true,
            "timeSelection") { SaveCommand = saveCommand, ResetCommand = resetCommand };
        case "de.selsatia.schema.valuetypes.TimeSpan":
          return new TimeSpanRepresentationViewModel(
            () => sceneConfiguration.ExitValue,
            value => sceneConfiguration.ExitValue = value,
            saveCommand,
            resetCommand,
            sceneConfiguration,
            nameof(ISceneDataPointConfiguration.ExitValue),
            Visibility.Collapsed,
            true,
            "timeSpanSelection") { SaveCommand = saveCommand, ResetCommand = resetCommand };
        // Unknown URNs fall back to a text editor bound to ExitValue.
        default:
          return new StringRepresentationViewModel(
            () => sceneConfiguration.ExitValue,
            value => sceneConfiguration.ExitValue = value,
            saveCommand,
            resetCommand,
            sceneConfiguration,
            nameof(ISceneDataPointConfiguration.ExitValue),
            Visibility.Collapsed,
            true,
            "textBox") { SaveCommand = saveCommand, ResetCommand = resetCommand };
      }
    }

    /// <summary>
    /// Same fixed 0 to 60 unsigned editor as CreateDelay, bound to ExitDelay instead of Delay. The
    /// two delay methods keep their limits separately, so a change to one range does not carry over
    /// to the other.
    /// </summary>
    public ITypedRepresentationViewModel CreateExitDelay(
      ISceneDataPointConfiguration sceneConfiguration,
      ICommand saveCommand,
      ICommand resetCommand) => new UIntRepresentationViewModel(
        () => sceneConfiguration.ExitDelay,
        value => sceneConfiguration.ExitDelay = value,
        saveCommand,
        resetCommand,
        sceneConfiguration,
        nameof(ISceneDataPointConfiguration.ExitDelay),
        Visibility.Collapsed,
        true,
        0,
        60,
        "integerTextBox") { SaveCommand = saveCommand, ResetCommand = resetCommand };
  }
}
