/*
 * Bool editor for a logic port's value: the base editor reads through a delegate to the port
 * model's Value and writes through the port view model's SetValue. The name and tooltip lines come
 * from the port. SetValueFromModel clears the display for null, and a conversion failure leaves
 * Value null while the text shows the raw rejected value.
 */
namespace Sollemex.LogicModule.Editor.ViewModels.ValueHolders
{
  using System.Collections.Generic;
  using System.Windows;
  using Selsatia.Sollemex.Core.Contracts.ValueEditors;


  /// <summary>
  ///   Value holder class for value of type bool
  /// </summary>
  public class BoolValueHolder : BoolValueEditorBase, IValueHolder
  {
    /// <summary>
    /// The base editor gets a getter delegate that reads the port model's current Value and a
    /// setter that goes through the port view model.
    /// </summary>
    public BoolValueHolder(ILogicPortViewModel portViewModel, System.Type dotNetType) : base(dotNetType, () =>
        portViewModel.Model.Value, portViewModel.SetValue)
    {
      PortViewModel = portViewModel;
    }

    /// <summary>
    ///   Tooltip lines to be shown in value holder
    /// </summary>
    public IList<KeyValuePair<string, string>> TooltipLines => ValueHolderHelper.GetStandardTooltipLines(PortViewModel);

    /// <summary>
    ///   Name of the value holder
    /// </summary>
    public string Name => PortViewModel.Name;

    public ILogicPortViewModel PortViewModel { get; private set; }

    public override void SetValueFromModel(object newValue)
    {
      if (newValue == null)
      {
        // Null input is not passed to the base conversion; both texts become empty and Value is
        // cleared.
        ValueAsLongText = string.Empty;
        ValueAsShortText = string.Empty;
        Value = null;
      }
      else
      {
        try
        {
          // Only format, cast and overflow failures are caught; any other exception propagates.
          base.SetValueFromModel(newValue);
        }
        catch (System.FormatException)
        {
          SetIllegalValueFromModel(newValue);
        }
        catch (System.InvalidCastException)
        {
          SetIllegalValueFromModel(newValue);
        }
        catch (System.OverflowException)
        {
          SetIllegalValueFromModel(newValue);
        }
      }
    }

    private void SetIllegalValueFromModel(object newValue)
    {
      // Value is cleared, while the text still shows the rejected input converted with the current
      // culture, with the long text equal to the short one.
      Value = null;

      // set new value even if illegal
      ValueAsShortText = Selsatia.Sollemex.Universal.TypeConversion.ConvertToString(newValue,
        System.Globalization.CultureInfo.CurrentCulture);
      ValueAsLongText = ValueAsShortText;
    }
  }
}
