/*
 * Time editor for a logic port's value that reads the port model and writes through the port view
 * model's SetValue. On a format, cast or overflow failure it shows the raw value as text.
 * ResendCommand writes the current Value out again even when nothing has changed.
 */
namespace Sollemex.LogicModule.Editor.ViewModels.ValueHolders
{
  using System.Collections.Generic;
  using System.Windows.Input;
  using Selsatia.Sollemex.Core.Contracts.ValueEditors;
  using Prism.Commands;


  /// <summary>
  ///   Value holder class for value of type time
  /// </summary>
  public class TimeValueHolder : TimeValueEditorBase, IValueHolder
  {
    public TimeValueHolder(ILogicPortViewModel portViewModel, System.Type dotNetType) : base(dotNetType, () =>
        portViewModel.Model.Value, portViewModel.SetValue)
    {
      PortViewModel = portViewModel;
      // The command parameter is typed as string, but Resend does not use it.
      ResendCommand = new DelegateCommand<string>(Resend);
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

    public ICommand ResendCommand { get; private set; }

    public override void SetValueFromModel(object newValue)
    {
      try
      {
        // Null is passed to the base editor unchanged; only the three conversion exceptions are
        // caught.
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

    private void Resend(string obj)
    {
      // The argument is ignored, and the current Value is passed back through the setter delegate,
      // which ends up in the port view model's SetValue.
      SetValueFunction.Invoke(Value);
    }
  }
}
