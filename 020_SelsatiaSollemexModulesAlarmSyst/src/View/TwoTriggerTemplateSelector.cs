/*
 * Chooses a data template for sidebar items. Items that are component sidebar incarnators wrapping
 * either wireless motion detector view model get TwoTriggerTemplate. Everything else, including
 * null and non-incarnator items, gets EmptyTemplate.
 */
using System.Windows;
using System.Windows.Controls;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Core;

namespace Selsatia.Sollemex.Modules.AlarmSystem.View
{
    public class TwoTriggerTemplateSelector : DataTemplateSelector
    {
        public DataTemplate TwoTriggerTemplate { get; set; }
        public DataTemplate EmptyTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The type pattern also fails for null, so a null item takes the empty branch.
            if (item is not IAlarmComponentSidebarViewModelIncarnator sidebarVmIncarnator)
            {
                return EmptyTemplate;
            }

            // Only these two view model kinds get the two-trigger layout; any other component view
            // model falls through to EmptyTemplate.
            if (sidebarVmIncarnator.ViewModel is IMotionDetectorWirelessComponentSidebarViewModel ||
                sidebarVmIncarnator.ViewModel is IMotionDetectorCamWirelessComponentSidebarViewModel)
            {
                return TwoTriggerTemplate;
            }

            return EmptyTemplate;
        }
    }
}
