// Stand-in for the Telerik WPF input controls (busy indicator, numeric up-down, auto complete box,
// list box, pickers): each derives from the matching WPF control and adds the members the parts use.
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Telerik.Windows.Controls
{
	public class RadBusyIndicator : ContentControl
	{
		public static readonly DependencyProperty IsBusyProperty =
			DependencyProperty.Register("IsBusy", typeof(bool), typeof(RadBusyIndicator), new PropertyMetadata(false));

		public bool IsBusy
		{
			get { return (bool)GetValue(IsBusyProperty); }
			set { SetValue(IsBusyProperty, value); }
		}
	}

	public class RadNumericUpDown : RangeBase
	{
	}

	public class RadComboBoxItem : ComboBoxItem
	{
	}

	public class RadListBox : ListBox
	{
		public RadListBox()
		{
			SelectionHelper = new SelectionHelper(this);
		}

		public SelectionHelper SelectionHelper { get; }
	}

	/// <summary>Selection operations of a <see cref="RadListBox"/>.</summary>
	public class SelectionHelper
	{
		private readonly ListBox owner;

		public SelectionHelper(ListBox owner)
		{
			this.owner = owner;
		}

		public void ClearSelection()
		{
			owner.UnselectAll();
		}
	}

	public class RadAutoCompleteBox : ItemsControl
	{
		public static readonly DependencyProperty SearchTextProperty =
			DependencyProperty.Register("SearchText", typeof(string), typeof(RadAutoCompleteBox), new PropertyMetadata(string.Empty));

		public string SearchText
		{
			get { return (string)GetValue(SearchTextProperty); }
			set { SetValue(SearchTextProperty, value); }
		}

		/// <summary>The items of <see cref="ItemsControl.ItemsSource"/> whose text holds <see cref="SearchText"/>.</summary>
		public IEnumerable FilteredItems
		{
			get
			{
				foreach (var item in ItemsSource ?? new object[0])
				{
					if (string.IsNullOrEmpty(SearchText) || (item?.ToString() ?? string.Empty).IndexOf(SearchText, StringComparison.CurrentCultureIgnoreCase) >= 0)
					{
						yield return item;
					}
				}
			}
		}

		public event EventHandler Populated;
	}

	public class RadDateTimePicker : DatePicker
	{
	}

	public class RadTimePicker : RadDateTimePicker
	{
		public static readonly DependencyProperty SelectedTimeProperty =
			DependencyProperty.Register("SelectedTime", typeof(TimeSpan?), typeof(RadTimePicker), new PropertyMetadata(null));

		public TimeSpan? SelectedTime
		{
			get { return (TimeSpan?)GetValue(SelectedTimeProperty); }
			set { SetValue(SelectedTimeProperty, value); }
		}

		/// <summary>Raised to let a handler parse the typed text into <see cref="ParseDateTimeEventArgs.Result"/>.</summary>
		public event EventHandler<ParseDateTimeEventArgs> ParseDateTimeValue;
	}

	public class ParseDateTimeEventArgs : EventArgs
	{
		public ParseDateTimeEventArgs(string textToParse, DateTime previousValue)
		{
			TextToParse = textToParse;
			PreviousValue = previousValue;
		}

		public string TextToParse { get; }

		public DateTime PreviousValue { get; }

		public DateTime? Result { get; set; }
	}
}
