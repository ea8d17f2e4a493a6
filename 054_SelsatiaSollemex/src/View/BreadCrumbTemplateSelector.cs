/*
 * Picks a breadcrumb template. The item that is first in the enclosing ItemsControl gets
 * FirstCrumTemplate whatever its type. Any other BreadCrumbNavigationItem gets BreadCrumpTemplate,
 * and anything else throws ArgumentException.
 */
namespace Selsatia.Sollemex.View
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using Interactivity;
    using Universal.Localization;
    using ViewModel;

    public class BreadCrumbTemplateSelector : DataTemplateSelector
    {
        public DataTemplate BreadCrumpTemplate { get; set; }

        public DataTemplate FirstCrumTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            ItemsControl parent = UiHelper.GetVisualParent<ItemsControl>(container);
            // Reference comparison: only the very object at index 0 gets the first-crumb template.
            if (parent != null && parent.Items.Count != 0 && parent.Items[0] == item)
            {
                return this.FirstCrumTemplate;
            }
            if (item is BreadCrumbNavigationItem)
            {
                return this.BreadCrumpTemplate;
            }
            throw new ArgumentException(SafeString.Format("Cannot select correct template for item {0}", item.GetType().FullName));
        }
    }
}
