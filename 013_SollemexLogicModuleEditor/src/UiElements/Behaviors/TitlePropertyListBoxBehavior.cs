/*
 * Runs Command when the list box gets a mouse-up or a Return key, and moves keyboard focus to the
 * container of the selected item. Focus is set when the behavior attaches and whenever visibility
 * changes. This lets the user confirm the current selection with Enter right away.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Threading;
using Selsatia.Sollemex.CustomControls;
using Selsatia.Sollemex.Universal.Helper;
using Telerik.Windows.Controls;

namespace Sollemex.LogicModule.Editor.UiElements.Behaviors
{
	public class TitlePropertyListBoxBehavior : Behavior<SelsatiaListBox>
	{
		public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(ICommand), typeof(TitlePropertyListBoxBehavior), new PropertyMetadata(null));

		public ICommand Command
		{
			get
			{
				return (ICommand)GetValue(CommandProperty);
			}
			set
			{
				SetValue(CommandProperty, value);
			}
		}

		protected override void OnAttached()
		{
			base.OnAttached();
			System.Windows.WeakEventManager<SelsatiaListBox, MouseButtonEventArgs>.AddHandler(base.AssociatedObject, "MouseUp", delegate(object sender, MouseButtonEventArgs args)
			{
				this.ExecuteCommand();
			});
			// PreviewKeyDown sees Return before the list box handles the key itself.
			System.Windows.WeakEventManager<SelsatiaListBox, KeyEventArgs>.AddHandler(base.AssociatedObject, "PreviewKeyDown", new EventHandler<KeyEventArgs>(this.OnPreviewKeyDown));
			base.AssociatedObject.IsVisibleChanged += delegate(object o, DependencyPropertyChangedEventArgs args)
			{
				this.Focus();
			};
			this.Focus();
		}

		/// <summary>
		/// Does nothing while the list is hidden. Otherwise it waits until the application is idle,
		/// then gives focus to the selected item's container, if containers have been generated and
		/// one exists for that item.
		/// </summary>
		private void Focus()
		{
			if (!base.AssociatedObject.IsVisible)
			{
				return;
			}
			Selsatia.Sollemex.Universal.Helper.Dispatch.Action(delegate
			{
				if (base.AssociatedObject.ItemContainerGenerator.Status != GeneratorStatus.ContainersGenerated)
				{
					return;
				}
				ListBoxItem listBoxItem = base.AssociatedObject.ItemContainerGenerator.ContainerFromItem(base.AssociatedObject.SelectedItem) as ListBoxItem;
				if (listBoxItem == null)
				{
					return;
				}
				listBoxItem.Focus();
				Keyboard.Focus(listBoxItem);
			}, DispatcherPriority.ApplicationIdle, true);
		}

		private void OnPreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				this.ExecuteCommand();
			}
		}

		private void ExecuteCommand()
		{
			this.Command.Execute(null);
		}
	}
}
