/*
 * Chooses a data template for each breadcrumb entry. The first item of the enclosing ItemsControl
 * gets FirstCrumTemplate, any other BreadCrumbNavigationItem gets BreadCrumpTemplate, and anything
 * else raises an ArgumentException.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selsatia.Sollemex.Interactivity;
using Selsatia.Sollemex.ViewModel;

namespace Selsatia.Sollemex.View
{
    public class BreadCrumbTemplateSelector : DataTemplateSelector
    {
        public DataTemplate BreadCrumpTemplate { get; set; }

        public DataTemplate FirstCrumTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var parent = container.GetVisualParent<ItemsControl>();

            // The first-item check runs before the type check, so item zero gets FirstCrumTemplate
            // whatever its type. When no parent ItemsControl comes back, only the type check
            // applies.
            if (parent != null && parent.Items.Count > 0 && parent.Items[0] == item)
            {
                return FirstCrumTemplate;
            }

            if (item is BreadCrumbNavigationItem)
            {
                return BreadCrumpTemplate;
            }

            throw new ArgumentException(string.Format("Cannot select correct template for item {0}", item.GetType().FullName));
        }
    }
}
