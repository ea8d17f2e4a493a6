/*
 * Shows a hint element over a TextBox or ComboBox while ShowHint is true, the field's text is
 * empty or whitespace and the field lacks keyboard focus. Attaching hooks the focus and Loaded
 * events and binds the private Text property to the control's Text, so text changes arrive through
 * OnPropertyChanged. Each show removes existing watermark adorners, then adds a new
 * WatermarkAdorner built from the current Hint and Opacity. Other element types get no hooks.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Interactivity;
using Application = System.Windows.Application;

namespace Selsatia.Sollemex.Interactivity
{
    public class WatermarkBehavior : Behavior<FrameworkElement>
    {
        public static readonly DependencyProperty ShowHintProperty = DependencyProperty.Register(
            "ShowHint", typeof(bool), typeof(WatermarkBehavior), new PropertyMetadata(false));

        public static readonly DependencyProperty HintProperty = DependencyProperty.Register(
            "Hint", typeof(FrameworkElement), typeof(WatermarkBehavior), new PropertyMetadata(null));

        /// <summary>
        /// Defaults to 0.5 and is passed to the adorner as the content presenter's opacity.
        /// </summary>
        public static readonly DependencyProperty OpacityProperty = DependencyProperty.Register(
             "Opacity", typeof(double), typeof(WatermarkBehavior), new PropertyMetadata(0.5));

        /// <summary>
        /// Private mirror of the control's Text, kept current by the binding made in OnAttached.
        /// </summary>
        private static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            "Text", typeof(string), typeof(WatermarkBehavior), new PropertyMetadata(null));

        public double Opacity { get => (double)GetValue(OpacityProperty); set => SetValue(OpacityProperty, value); }
        public bool ShowHint { get => (bool)GetValue(ShowHintProperty); set => SetValue(ShowHintProperty, value); }

        public FrameworkElement Hint { get => (FrameworkElement)GetValue(HintProperty); set => SetValue(HintProperty, value); }

        /// <summary>
        /// ShowHint changes, and text changes while the field is not focused, refresh the hint.
        /// Changing Hint or Opacity takes effect on the next show.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // With no AssociatedObject the comparison is false, so text changes are ignored until
            // attachment; a ShowHint change is always handled.
            if(e.Property == ShowHintProperty || (e.Property == TextProperty && AssociatedObject?.IsKeyboardFocusWithin == false))
            {
                AddOrRemoveWatermark();
            }
        }
        protected override void OnAttached()
        {
            // Other element types get no handlers or binding. They see only ShowHint changes,
            // which remove the watermark because ShouldShowWatermark returns false for them.
            if(AssociatedObject is ComboBox || AssociatedObject is TextBox)
            {
                AssociatedObject.GotKeyboardFocus += Control_GotKeyboardFocus;
                AssociatedObject.LostKeyboardFocus += LostKeyboardFocus;
                AssociatedObject.Loaded += OnLoaded;
                BindingOperations.SetBinding(this, TextProperty, new Binding("Text") { Source = AssociatedObject });
            }
            base.OnAttached();
        }
        protected override void OnDetaching()
        {
            if(AssociatedObject is ComboBox || AssociatedObject is TextBox)
            {
                AssociatedObject.GotKeyboardFocus -= Control_GotKeyboardFocus;
                AssociatedObject.LostKeyboardFocus -= LostKeyboardFocus;
                AssociatedObject.Loaded -= OnLoaded;
            }
            base.OnDetaching();
        }


        /// <summary>
        /// When focus leaves, the hint comes back if the field is still empty; nothing is removed
        /// here.
        /// </summary>
        private void LostKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            var control = (Control)sender;
            if(ShouldShowWatermark(control))
            {
                ShowWatermark(control);
            }
        }
        /// <summary>
        /// The initial state is applied on Loaded, when the control is in a visual tree and can
        /// have an adorner layer.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            AddOrRemoveWatermark();
        }
        /// <summary>
        /// There is no adorner layer before the control is in a visual tree, so this silently does
        /// nothing then. Repeated calls replace the existing adorner.
        /// </summary>
        private void ShowWatermark(FrameworkElement control)
        {
            RemoveWatermark(control);
            var layer = AdornerLayer.GetAdornerLayer(control);
            layer?.Add(new WatermarkAdorner(control, Hint, Opacity));
        }
        private void Control_GotKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            var control = (Control)sender;

            // A read-only TextBox keeps its hint while focused; every other focused field loses
            // it.
            if(control is TextBox && (control as TextBox).IsReadOnly)
            {
                return;
            }

            RemoveWatermark(control);
        }
        /// <summary>
        /// Removes every WatermarkAdorner on the element, hiding each one first. A null control, a
        /// missing layer or no adorners leave it doing nothing.
        /// </summary>
        private void RemoveWatermark(UIElement control)
        {
            if(control == null)
            {
                return;
            }
            var layer = AdornerLayer.GetAdornerLayer(control);
            if(layer != null)
            {
                var adorners = layer.GetAdorners(control);
                if(adorners == null)
                {
                    return;
                }
                foreach(var adorner in adorners)
                {
                    if(adorner is WatermarkAdorner)
                    {
                        adorner.Visibility = Visibility.Hidden;
                        layer.Remove(adorner);
                    }
                }
            }
        }
        /// <summary>
        /// Brings the adorner in line with the current state; it is called on Loaded and on
        /// property changes.
        /// </summary>
        private void AddOrRemoveWatermark()
        {
            if(ShouldShowWatermark(AssociatedObject))
            {
                ShowWatermark(AssociatedObject);
            }
            else
            {
                RemoveWatermark(AssociatedObject);
            }
        }
        /// <summary>
        /// Whitespace counts as empty. With ShowHint on, a TextBox holding "  " shows the hint and
        /// one holding "a" hides it; with ShowHint off the result is always false.
        /// </summary>
        private bool ShouldShowWatermark(FrameworkElement c)
        {
            if(ShowHint)
            {
                if(c is ComboBox)
                {
                    return string.IsNullOrWhiteSpace((c as ComboBox).Text);
                }
                // A TextBoxBase that is not a TextBox, such as RichTextBox, gets no hint.
                if(c is TextBox)
                {
                    return string.IsNullOrWhiteSpace((c as TextBox).Text);
                }
            }

            return false;
        }
    }
}
