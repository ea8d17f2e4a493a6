/*
 * Chooses a template for showing a typed value by looking up the UiRepresentation string of an
 * ITypedRepresentationViewModel in a static map of editor templates. Other items get a read-only
 * template. All templates are fetched from Application.Current resources when the class is first
 * used.
 */
using Selsatia.Sollemex.Core.Contracts.Functions;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Selsatia.Sollemex.Interactivity.Converter
{
  public class ShowTypeValueTemplateSelector : DataTemplateSelector
  {
    /// <summary>
    /// Unlike the editing selector, items that are not typed view models, including null, get the
    /// read-only template here.
    /// </summary>
    private static readonly DataTemplate ReadOnlyDataTemplate =
          Application.Current.FindResource("ReadOnlyValueTemplate") as DataTemplate;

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
        return ReadOnlyDataTemplate;
      }

      // Lookup is case-sensitive; an unknown representation such as "slider" gets the entry that
      // First() returns from the map.
      return DataTemplates.ContainsKey(element.UiRepresentation) ? DataTemplates[element.UiRepresentation] : DataTemplates.First().Value;
    }
  }
}
