/*
 * Connects a RadTimePicker to a TimeValueHolder data context. Typed text is parsed as a TimeSpan
 * in the current culture, and the selected time is written to the holder when Return is released
 * or focus leaves. The value is written only if it differs, so unchanged times do not trigger a
 * setter.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interactivity;
using Sollemex.LogicModule.Editor.ViewModels.ValueHolders;
using Telerik.Windows.Controls;

namespace Sollemex.LogicModule.Editor.UiElements.Behaviors
{
	public class TimePickerBehavior : Behavior<RadTimePicker>
	{
		protected override void OnAttached()
		{
			base.OnAttached();
			System.Windows.WeakEventManager<RadTimePicker, ParseDateTimeEventArgs>.AddHandler(base.AssociatedObject, "ParseDateTimeValue", new EventHandler<ParseDateTimeEventArgs>(this.OnParseDateTime));
			System.Windows.WeakEventManager<RadTimePicker, RoutedEventArgs>.AddHandler(base.AssociatedObject, "LostFocus", new EventHandler<RoutedEventArgs>(this.OnLostFocus));
			System.Windows.WeakEventManager<RadTimePicker, KeyEventArgs>.AddHandler(base.AssociatedObject, "KeyUp", new EventHandler<KeyEventArgs>(this.OnKeyUp));
		}

		private void OnKeyUp(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				this.StoreNewValue();
			}
		}

		private void OnLostFocus(object sender, RoutedEventArgs e)
		{
			this.StoreNewValue();
		}

		private void StoreNewValue()
		{
			TimeValueHolder timeValueHolder = base.AssociatedObject.DataContext as TimeValueHolder;
			if (timeValueHolder != null && base.AssociatedObject.SelectedTime != timeValueHolder.Value)
			{
				timeValueHolder.Value = base.AssociatedObject.SelectedTime;
			}
		}

		private void OnParseDateTime(object sender, ParseDateTimeEventArgs args)
		{
			TimeSpan value;
			// Text that does not parse keeps the previous value, so invalid input is discarded.
			if (!TimeSpan.TryParse(args.TextToParse, CultureInfo.CurrentCulture, out value))
			{
				args.Result = new DateTime?(args.PreviousValue);
				return;
			}
			// Only the time of day matters: the result is the earliest DateTime plus the span.
			// Example: "13:45" gives 13 hours 45 minutes after that point.
			args.Result = new DateTime?(DateTime.MinValue + value);
		}
	}
}
