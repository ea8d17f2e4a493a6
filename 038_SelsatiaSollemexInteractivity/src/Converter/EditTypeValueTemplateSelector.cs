/*
 * Chooses an editor template for ITypedRepresentationViewModel items by looking up their
 * UiRepresentation string in a fixed map of resource keys. Both fields are static and resolved
 * from Application.Current resources on first use of the class, so those resources must be loaded
 * by then.
 */
using Selsatia.Sollemex.Core.Contracts.Functions;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Selsatia.Sollemex.Interactivity.Converter
{
  public class EditTypeValueTemplateSelector : DataTemplateSelector
  {
    private static readonly DataTemplate ReadOnlyDataTemplate =
          Application.Current.FindResource("EditStringValueTemplate") as DataTemplate;

    private static readonly IDictionary<string, DataTemplate> DataTemplates =
      new Dictionary<string, DataTemplate>
      {
        {"textBox", Application.Current.FindResource("EditStringValueTemplate") as DataTemplate},
        {"toggleButton", Application.Current.FindResource("EditBoolToggleValueTemplate") as DataTemplate},
        {"integerTextBox", Application.Current.FindResource("EditIntegerTextValueTemplate") as DataTemplate},
        {"floatTextBox", Application.Current.FindResource("EditFloatTextValueTemplate") as DataTemplate},
        {"datePicker", Application.Current.FindResource("EditDateValueTemplate") as DataTemplate},
        {"dateTimePicker", Application.Current.FindResource("EditDateTimeValueTemplate") as DataTemplate},
        {"timeSelection", Application.Current.FindResource("EditTimeValueTemplate") as DataTemplate},
        {"timeSpanSelection", Application.Current.FindResource("EditTimeSpanValueTemplate") as DataTemplate}
      };

    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
      var element = item as ITypedRepresentationViewModel;

      if (element == null)
      {
        // Any item that is not such a view model, including null, gets the string editing
        // template.
        return ReadOnlyDataTemplate;
      }

      // Keys use the default case-sensitive comparer, so "toggleButton" yields the bool toggle
      // template while "ToggleButton" or any unknown key falls back to the entry First() returns
      // from the map.
      return DataTemplates.ContainsKey(element.UiRepresentation) ? DataTemplates[element.UiRepresentation] : DataTemplates.First().Value;
    }
  }
}
