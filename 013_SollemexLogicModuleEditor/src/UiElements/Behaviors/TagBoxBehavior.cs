/*
 * Turns the text typed into an autocomplete box into tags: pressing comma or Return without Shift,
 * or moving focus away, passes the text to AddTagCommand and clears the box. AddOnlyAvailableTags
 * limits tags to strings in the box's ItemsSource. After each population, the filtered items are
 * copied into Suggestions for binding. Handlers are attached through WeakEventManager, so the
 * control's events do not keep the behavior alive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interactivity;
using Selsatia.Sollemex.CustomControls;
using Selsatia.Sollemex.Interactivity;
using Telerik.Windows.Controls;

namespace Sollemex.LogicModule.Editor.UiElements.Behaviors
{
	public class TagBoxBehavior : Behavior<SelsatiaAutoCompleteBox>
	{
		public static readonly DependencyProperty AddOnlyAvailableTagsProperty = DependencyProperty.Register("AddOnlyAvailableTags", typeof(bool), typeof(TagBoxBehavior), new PropertyMetadata(false));

		public static readonly DependencyProperty AddTagCommandProperty = DependencyProperty.Register("AddTagCommand", typeof(ICommand), typeof(TagBoxBehavior), new PropertyMetadata(null));

		public static readonly DependencyProperty IsFocusLostEnabledProperty = DependencyProperty.Register("IsFocusLostEnabled", typeof(bool), typeof(TagBoxBehavior), new PropertyMetadata(true));

		public static readonly DependencyProperty SuggestionsProperty = DependencyProperty.Register("Suggestions", typeof(IEnumerable<string>), typeof(TagBoxBehavior), new PropertyMetadata(null));

		public bool AddOnlyAvailableTags
		{
			get
			{
				return (bool)GetValue(AddOnlyAvailableTagsProperty);
			}
			set
			{
				SetValue(AddOnlyAvailableTagsProperty, value);
			}
		}

		public ICommand AddTagCommand
		{
			get
			{
				return (ICommand)GetValue(AddTagCommandProperty);
			}
			set
			{
				SetValue(AddTagCommandProperty, value);
			}
		}

		public bool IsFocusLostEnabled
		{
			get
			{
				return (bool)GetValue(IsFocusLostEnabledProperty);
			}
			set
			{
				SetValue(IsFocusLostEnabledProperty, value);
			}
		}

		public IEnumerable<string> Suggestions
		{
			get
			{
				return (IEnumerable<string>)GetValue(SuggestionsProperty);
			}
			set
			{
				SetValue(SuggestionsProperty, value);
			}
		}

		protected override void OnAttached()
		{
			System.Windows.WeakEventManager<SelsatiaAutoCompleteBox, KeyEventArgs>.AddHandler(base.AssociatedObject, "KeyDown", new EventHandler<KeyEventArgs>(OnKeyDown));
			System.Windows.WeakEventManager<SelsatiaAutoCompleteBox, EventArgs>.AddHandler(base.AssociatedObject, "Populated", new EventHandler<EventArgs>(AttachedControlPopulated));
			System.Windows.WeakEventManager<SelsatiaAutoCompleteBox, RoutedEventArgs>.AddHandler(base.AssociatedObject, "LostFocus", new EventHandler<RoutedEventArgs>(OnLostFocus));
			base.OnAttached();
		}

		private void AttachedControlPopulated(object sender, EventArgs e)
		{
			// Deferred through the dispatcher so the filtered items are read after the box has
			// finished populating.
			base.AssociatedObject.Dispatcher.BeginInvoke(new Action(() =>
			{
				this.Suggestions = base.AssociatedObject.FilteredItems.OfType<string>().ToList();
			}), new object[0]);
		}

		/// <summary>
		/// Example: with AddOnlyAvailableTags set and ItemsSource ["abc","def"], "abc" is passed to
		/// the command and the box is cleared, but "xyz" is left in the box. Empty text never
		/// becomes a tag.
		/// </summary>
		private void MakeToTag()
		{
			if (this.AddOnlyAvailableTags && (base.AssociatedObject.ItemsSource == null || !base.AssociatedObject.ItemsSource.OfType<string>().Contains(base.AssociatedObject.SearchText)))
			{
				return;
			}
			if (string.IsNullOrEmpty(base.AssociatedObject.SearchText))
			{
				return;
			}
			string parameter = base.AssociatedObject.SearchText;
			// Cleared before the command runs; the command gets the saved text.
			base.AssociatedObject.SearchText = string.Empty;
			ICommand addTagCommand = this.AddTagCommand;
			if (addTagCommand != null)
			{
				addTagCommand.Execute(parameter);
			}
		}

		private void OnKeyDown(object sender, KeyEventArgs e)
		{
			base.AssociatedObject.UpdateLayout();
			if ((e.Key == Key.OemComma | e.Key == Key.Return) && !e.KeyboardDevice.IsKeyDown(Key.LeftShift) && !e.KeyboardDevice.IsKeyDown(Key.RightShift))
			{
				this.MakeToTag();
				// Marking the key as handled keeps the comma or newline out of the text box.
				e.Handled = true;
			}
		}

		private void OnLostFocus(object sender, RoutedEventArgs e)
		{
			// Focus loss while the pointer is over an element inside a RadListBox does not create
			// a tag.
			RadListBox visualParent = UiHelper.GetVisualParent<RadListBox>(Mouse.DirectlyOver, null);
			if (visualParent != null || !this.IsFocusLostEnabled)
			{
				return;
			}
			this.MakeToTag();
		}
	}
}
