/*
 * Chooses the data template for each breadcrumb item. The item at index 0 of the enclosing
 * ItemsControl gets FirstCrumTemplate, and any later BreadCrumbNavigationItem gets
 * BreadCrumpTemplate.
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
            // If no ItemsControl ancestor is found, the first-item check is skipped and only the
            // type test below applies.
            var breadCrumb = UiHelper.GetVisualParent<ItemsControl>(container);

            // The check compares by reference against Items[0], so the first item wins before the
            // type test.
            if (breadCrumb != null && breadCrumb.Items.Count > 0 && breadCrumb.Items[0] == item)
            {
                return FirstCrumTemplate;
            }

            if (item is BreadCrumbNavigationItem)
            {
                return BreadCrumpTemplate;
            }

            // Any item that is neither first nor a BreadCrumbNavigationItem throws.
            throw new ArgumentException(string.Format("Cannot select correct template for item {0}", item.GetType().FullName));
        }
    }
}
