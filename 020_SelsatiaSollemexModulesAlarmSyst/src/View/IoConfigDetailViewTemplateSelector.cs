/*
 * Chooses the detail template for an I/O configuration item by the interface its view model
 * implements.
 */
using System.Windows;
using System.Windows.Controls;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;

namespace Selsatia.Sollemex.Modules.AlarmSystem.View
{
   public class IoConfigDetailViewTemplateSelector : DataTemplateSelector
	{
		public DataTemplate InputChannelModelTemplate { get; set; }
		public DataTemplate OutputChannelModelTemplate { get; set; }

		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
         // Input details are tested first, so an item implementing both interfaces gets the input
         // template.
         switch (item)
         {
            case IInputConfigDetailsViewModel _:
               return InputChannelModelTemplate;
            case IOutputConfigDetailsViewModel _:
               return OutputChannelModelTemplate;
            // Any other item, null included, gets whatever the base selector returns.
            default:
               return base.SelectTemplate(item, container);
         }
      }
	}
}
