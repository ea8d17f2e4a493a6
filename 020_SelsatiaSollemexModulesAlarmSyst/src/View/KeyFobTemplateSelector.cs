/*
 * Shows the key fob template in the alarm component sidebar only when the incarnated view model is
 * a key fob sidebar view model; every other item, including one that is not a sidebar incarnator,
 * gets the empty template.
 */
using System.Windows;
using System.Windows.Controls;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;

namespace Selsatia.Sollemex.Modules.AlarmSystem.View
{
   public class KeyFobTemplateSelector : DataTemplateSelector
	{
		public DataTemplate KeyFobTemplate { get; set; }
		public DataTemplate EmptyTemplate { get; set; }

		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
         if (!(item is IAlarmComponentSidebarViewModelIncarnator incarnator))
         {
            return EmptyTemplate;
         }

         switch (incarnator.ViewModel)
         {
            case IKeyFobComponentSidebarViewModel _:
               return KeyFobTemplate;
            default:
               return EmptyTemplate;
         }
      }
	}
}
