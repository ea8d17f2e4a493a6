/*
 * Chooses templates for assistant step view models: the step with Index 1 gets FirstItemTemplate,
 * and every other step gets OtherTemplate.
 */
using System.Windows;
using System.Windows.Controls;

namespace Selsatia.Sollemex.Modules.SyriTro;

public class BreadCrumbDataTemplateSelector : DataTemplateSelector
{
    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
        if (item is not Assistant.IAssistantStepViewModel vm)
        {
            // Items that are not assistant steps fall back to the default selection.
            return base.SelectTemplate(item, container);
        }

        if (vm.Index == 1)
        {
            return FirstItemTemplate;
        }

        return OtherTemplate;
    }

    public DataTemplate OtherTemplate { get; set; }

    public DataTemplate FirstItemTemplate { get; set; }
}
