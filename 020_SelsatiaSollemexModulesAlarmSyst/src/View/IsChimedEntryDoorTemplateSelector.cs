/*
 * Chooses an alarm component's sidebar template from the channel model its view model holds; items
 * that are not sidebar incarnators, and unmatched channel models, get the empty template.
 */
using System.Windows;
using System.Windows.Controls;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;

namespace Selsatia.Sollemex.Modules.AlarmSystem.View
{
   public class IsChimedEntryDoorTemplateSelector : DataTemplateSelector
   {
      public DataTemplate IsChimedEntryDoorTemplate { get; set; }
      public DataTemplate EmptyTemplate { get; set; }
      public DataTemplate EntryDoorTemplate { get; set; }
      public DataTemplate MagneticContactTemplate { get; set; }

      public override DataTemplate SelectTemplate(object item, DependencyObject container)
      {
         if (!(item is IAlarmComponentSidebarViewModelIncarnator incarnator))
         {
            return EmptyTemplate;
         }

         // Cases are tested top to bottom: a wireless technical contact channel gets the empty
         // template even if it also implements a later interface, and magnetic contacts and chimed
         // entry doors are matched before plain entry doors.
         switch (incarnator.ViewModel.ChannelModel)
         {
            case IWirelessTechnicalContactChannelModel _:
               return EmptyTemplate;
            case IMagneticContact _:
               return MagneticContactTemplate;
            case IChimedEntryDoor _:
               return IsChimedEntryDoorTemplate;
            case IEntryDoor _:
               return EntryDoorTemplate;
            default:
               return EmptyTemplate;
         }
      }
   }
}
