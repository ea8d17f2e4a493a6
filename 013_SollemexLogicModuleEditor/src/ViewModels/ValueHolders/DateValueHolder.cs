/*
 * Date editor for a logic port's value, reading and writing through the port model and the port
 * view model. Null values go straight to the base editor. When the base conversion fails with a
 * format, cast or overflow error, the raw value is shown as text instead.
 */
namespace Sollemex.LogicModule.Editor.ViewModels.ValueHolders
{
  using System.Collections.Generic;
  using Selsatia.Sollemex.Core.Contracts.ValueEditors;


  /// <summary>
  ///   Value holder for dates
  /// </summary>
  public class DateValueHolder : DateValueEditorBase, IValueHolder
  {
    public DateValueHolder(ILogicPortViewModel portViewModel, System.Type dotNetType) : base(dotNetType, () =>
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
      try
      {
        // Unlike the bool holder, null is passed straight to the base editor here.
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

    private void SetIllegalValueFromModel(object newValue)
    {
      // set new value even if illegal
      ValueAsShortText = Selsatia.Sollemex.Universal.TypeConversion.ConvertToString(newValue,
        System.Globalization.CultureInfo.CurrentCulture);
      ValueAsLongText = ValueAsShortText;
    }
  }
}
