/*
 * Shows the accessories template in the alarm component sidebar only for an outdoor wireless siren
 * view model; any other item, including one that is not a sidebar incarnator, gets the empty
 * template.
 */
using System.Windows;
using System.Windows.Controls;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;

namespace Selsatia.Sollemex.Modules.AlarmSystem.View
{
   public class SirenOutdoorAccessoriesTemplateSelector : DataTemplateSelector
	{
		public DataTemplate EmptyTemplate { get; set; }
		public DataTemplate AccessoriesTemplate { get; set; }

		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			if (!(item is IAlarmComponentSidebarViewModelIncarnator incarnator))
			{
				return EmptyTemplate;
			}

			switch (incarnator.ViewModel)
			{
				case ISirenOutdoorWirelessComponentSidebarViewModel _:
					return AccessoriesTemplate;
				default:
					return EmptyTemplate;
			}
		}
	}
}
