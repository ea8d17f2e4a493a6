/*
 * Fits the TextBlocks shown in an ItemsControl to the list's width with ellipsis trimming, on
 * Loaded and on every size change.
 */
namespace Selsatia.Sollemex.Interactivity.Behaviors
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Interactivity;

    /// <summary>
    /// The trim text box in list behavior.
    /// </summary>
    public class TrimTextBoxInListBehavior : Behavior<UIElement>
    {
        private ItemsControl list;

        protected override void OnAttached()
        {
            // The behavior accepts any UIElement but is rejected at attach time unless the element
            // is an ItemsControl.
            this.list = this.AssociatedObject as ItemsControl;
            if (this.list == null)
            {
                throw new ArgumentException("Only for ItemsControl");
            }

            this.list.SizeChanged += this.List_OnSizeChanged;
            this.list.Loaded += this.ListLoaded;
        }

        protected override void OnDetaching()
        {
            this.list.SizeChanged -= this.List_OnSizeChanged;
            this.list.Loaded -= this.ListLoaded;
            base.OnDetaching();
        }

        private void ListLoaded(object sender, RoutedEventArgs e)
        {
            this.SetTextBockSizesForTextTrimming();
        }

        private void List_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.SetTextBockSizesForTextTrimming();
        }

        private void SetTextBockSizesForTextTrimming()
        {
            // For each Control that UiHelper.GetVisualChildren yields, the TextBlock returned by
            // UiHelper.GetVisualChild is resized. Controls without one are skipped.
            foreach (var control in UiHelper.GetVisualChildren<Control>(this.list))
            {
                var textBlock = UiHelper.GetVisualChild<TextBlock>(control);

                if (textBlock != null)
                {
                    // 60 is a hardcoded abritrary width for some unknown reasons
                    textBlock.Width = Math.Max(0, this.list.ActualWidth - 60);
                    textBlock.TextTrimming = TextTrimming.CharacterEllipsis;
                }
            }
        }
    }
}
