/*
 * Picks the hierarchical data template for each item in the functional channel tree by testing the
 * item's runtime type in a fixed order. The five grouping view model types are tried first and the
 * eight item view model types after. The first matching type decides the template key, which is
 * looked up from the container's resources. Items of any other type get null.
 */
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Views
{
    public class FunctionalItemDataTemplateSelector : DataTemplateSelector
    {
        #region Overrides of DataTemplateSelector

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The container is expected to be a FrameworkElement. Otherwise uiElement is null and
            // any matched branch throws on the lookup.
            var uiElement = container as FrameworkElement;

            // The tests run in order and the first match wins. A type that satisfies more than one
            // check gets the template of the earliest one.
            if (item is GroupingTimerViewModel)
            {
                // TryFindResource returns null when the key is absent, so a missing grouping
                // template yields no template rather than an exception.
                return uiElement.TryFindResource("HdatatemplateGroupingItemTimer") as HierarchicalDataTemplate;
            }
            if (item is GroupingSwitchTimeViewModel)
            {
                return uiElement.TryFindResource("HdatatemplateGroupingItemSwitchTime") as HierarchicalDataTemplate;
            }
            if (item is GroupingSwitchTimeSetViewModel)
            {
                return uiElement.TryFindResource("HdatatemplateGroupingItemSwitchTimeSet") as HierarchicalDataTemplate;
            }
            if (item is GroupingFunctionTimerViewModel)
            {
                return uiElement.TryFindResource("HdatatemplateGroupingItemFunctionTimer") as HierarchicalDataTemplate;
            }
            if (item is GroupingSceneSetViewModel)
            {
                return uiElement.TryFindResource("HdatatemplateGroupingItemSceneSet") as HierarchicalDataTemplate;
            }

            if (item is FunctionalItemDeviceViewModel)
            {
                // FindResource throws when the key is absent, so each item template must exist in
                // the resources reachable from the container.
                return uiElement.FindResource("HdatatemplateDevices") as HierarchicalDataTemplate;
            }
            if (item is TimerViewModel)
            {
                return uiElement.FindResource("HdatatemplateTimer") as HierarchicalDataTemplate;
            }
            if (item is SceneSettingViewModel)
            {
                return uiElement.FindResource("HdatatemplateSceneSetting") as HierarchicalDataTemplate;
            }
            if (item is TimerSettingViewModel)
            {
                return uiElement.FindResource("HdatatemplateTimerSetting") as HierarchicalDataTemplate;
            }
            if (item is SceneSetViewModel)
            {
                return uiElement.FindResource("HdatatemplateSceneSet") as HierarchicalDataTemplate;
            }
            if (item is SwitchTimeViewModel)
            {
                return uiElement.FindResource("HdatatemplateSwitchTime") as HierarchicalDataTemplate;
            }
            if (item is FunctionTimerViewModel)
            {
                return uiElement.FindResource("HdatatemplateFunctionTimer") as HierarchicalDataTemplate;
            }
            if (item is SwitchTimeSetViewModel)
            {
                return uiElement.FindResource("HdatatemplateSwitchTimeSet") as HierarchicalDataTemplate;
            }

            // Unrecognized items return null, which leaves the choice to WPF's default template
            // handling.
            return null;
        }
        #endregion
    }
}
