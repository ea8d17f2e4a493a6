/*
 * Chooses the location template for location view models and the channelview template for
 * selectable items, otherwise null; the location check runs first.
 */
using System.Windows;
using System.Windows.Controls;

namespace Selsatia.Sollemex.Core.Ui.ChannelviewSelection
{
	public class ChannelviewSelectionItemTemplateSelector : DataTemplateSelector
	{
		public DataTemplate LocationTemplate { get; set; }
		public DataTemplate ChannelviewTemplate { get; set; }

		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			if(item is IChannelviewSelectionLocationViewModel)
			{
				return LocationTemplate;
			}

			if (item is IChannelviewSelectionSelectableBase)
			{
				return ChannelviewTemplate;
			}

			return null;
		}
	}
}
