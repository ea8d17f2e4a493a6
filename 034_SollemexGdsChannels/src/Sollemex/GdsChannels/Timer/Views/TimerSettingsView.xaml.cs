/*
 * A resource dictionary type whose constructor adds nothing beyond the base.
 */
using System.Windows;

namespace Sollemex.GdsChannels.Timer.Views
{
	public class TimerSettingsView : ResourceDictionary
	{
		public TimerSettingsView()
		{
		}
	}
}
