/*
 * Decides whether the sidebar shows the stay-armed template for a selected alarm component by
 * checking which interfaces its channel model implements.
 */
using System.Windows;
using System.Windows.Controls;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Channels;
using Selsatia.Sollemex.Universal.Interfaces.Core;

namespace Selsatia.Sollemex.Modules.AlarmSystem.View
{
    public class SidebarStayArmedTemplateSelector : DataTemplateSelector
    {
        public DataTemplate StayArmedTemplate { get; set; }
        public DataTemplate EmptyTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var selectedComponent = item as IAlarmComponentSidebarViewModelIncarnator;

            // Null or non-incarnator items get the empty template before any view model or channel
            // is read.
            if (selectedComponent == null)
            {
                return EmptyTemplate;
            }

            var viewModelIncarnatorDecoratorConfiguration = selectedComponent.ViewModel.ChannelModel;

            // motion sensor does not support stay armed
            if (viewModelIncarnatorDecoratorConfiguration is IMotionDetectorWirelessChannelModel)
            {
                return EmptyTemplate;
            }

            // A channel qualifies only if it is stay-armed aware and is not a chimed entry door.
            // The motion detector check above runs first, so such a channel gets the empty
            // template even when it is stay-armed aware.
            if (viewModelIncarnatorDecoratorConfiguration is IStayArmedAware
                && !(viewModelIncarnatorDecoratorConfiguration is IChimedEntryDoor))
            {
                return StayArmedTemplate;
            }

            return EmptyTemplate;
        }
    }
}
