/*
 * Picks the general rule template for a remote alarm rule: Cms rule view models get the Cms
 * template, and any other item, null included, falls to the custom rule template.
 */
using System.Windows;
using System.Windows.Controls;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;

namespace Selsatia.Sollemex.Modules.AlarmSystem.View
{
   public class RemoteAlarmRuleGeneralTemplateSelector : DataTemplateSelector
	{
		public DataTemplate CustomRuleTemplate { get; set; }
		public DataTemplate CmsRuleTemplate { get; set; }

		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			if (item is IRemoteAlarmCmsRuleViewModel)
			{
				return CmsRuleTemplate;
			}

			return CustomRuleTemplate;
		}
	}
}
