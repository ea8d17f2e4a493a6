/*
 * Chooses which profile template the sidebar shows for a selected alarm component, based on the
 * type of the component's view model.
 */
using System.Windows;
using System.Windows.Controls;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;

namespace Selsatia.Sollemex.Modules.AlarmSystem.View
{
    public class SidebarProfileTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ProfileFirstTemplate { get; set; }
        public DataTemplate ProfileFirstAndSecondTemplate { get; set; }
        public DataTemplate EmptyTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var selectedComponent = item as IAlarmComponentSidebarViewModelIncarnator;

            // Anything that is not an alarm component sidebar incarnator, including null, gets the
            // empty template.
            if (selectedComponent == null)
            {
                return EmptyTemplate;
            }

            var viewModelIncarnatorDecoratorConfiguration = selectedComponent.ViewModel;

            // The camera variant is tested first, so a view model that implements both interfaces
            // gets the two-profile template. Every other view model gets the empty template.
            if (viewModelIncarnatorDecoratorConfiguration is IMotionDetectorCamWirelessComponentSidebarViewModel)
            {
                return ProfileFirstAndSecondTemplate;
            }

            if (viewModelIncarnatorDecoratorConfiguration is IMotionDetectorWirelessComponentSidebarViewModel)
            {
                return ProfileFirstTemplate;
            }

            return EmptyTemplate;
        }
    }
}
